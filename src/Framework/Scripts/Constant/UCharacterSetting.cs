/*
 * Unity-serializable settings holding a config id, two level thresholds, a default fight character
 * and a list of guide character ids. The list is filled from text via ParseGuideCharacter and
 * searched by GetGuideCharacterIndex.
 */
using UnityEngine;

[System.Serializable]
public class CharacterSetting
{
  [SerializeField]
	private int _configId;
	[SerializeField]
	private int _strengthenNeedLevel;
  [SerializeField]
	private int _soulAbilityNeedLevel;
  [SerializeField]
	private int[] _guideCharacter;
  [SerializeField]
	private int _defaultFightCharacter;
  
  public int ConfigId
  {
   get
   {
    return this._configId;
   }
   set
   {
    this._configId = value;
   }
  }
  
  public int StrengthenNeedLevel
  {
   get
   {
    return this._strengthenNeedLevel;
   }
   set
   {
    this._strengthenNeedLevel = value;
   }
  }
  
  public int SoulAbilityNeedLevel
  {
   get
   {
    return this._soulAbilityNeedLevel;
   }
   set
   {
    this._soulAbilityNeedLevel = value;
   }
  }
  
  public int[] GuideCharacter
  {
   get
   {
    return this._guideCharacter;
   }
   set
   {
    this._guideCharacter = value;
   }
  }
  
  public int DefaultFightCharacter
  {
   get
   {
    return this._defaultFightCharacter;
   }
   set
   {
    this._defaultFightCharacter = value;
   }
  }
  
  /// <summary>
  /// Linear search that returns the first matching position, or -1 when absent; e.g. list [5, 9]
  /// with charId 9 returns 1. The list must already be set.
  /// </summary>
  public int GetGuideCharacterIndex(int charId)
  {
   for (int index = 0; index < this._guideCharacter.Length; ++index)
   {
    if (this._guideCharacter[index] == charId)
     return index;
   }
   return -1;
  }
  
  public void ParseGuideCharacter(string text)
  {
   // Replaces the whole guide list with ConfigLoader.Split's result, using ';' as separator.
   this._guideCharacter = ConfigLoader.Split(text, ';');
  }
}
