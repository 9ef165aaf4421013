/*
 * Serializable record pairing cookLevel with fashionName as public fields.
 */
using System;

[Serializable]
public class CookLevelFashionConfig 
{
    public int cookLevel;
    public string fashionName;
}
