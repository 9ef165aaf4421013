/*
 * Empty class whose only member is a parameterless constructor.
 */
using System.Xml.Serialization;

public class GlobalStrings 
{
    public GlobalStrings()
    {
    }
}
