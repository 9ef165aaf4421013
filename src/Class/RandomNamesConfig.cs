/*
 * A ScriptableObject asset holding four name lists; it builds a random name by joining a family
 * name and a given name taken from one language's pair of lists.
 */
using System;
using System.Text;
using UnityEngine;

public class RandomNamesConfig : ScriptableObject
{
    [SerializeField]
    string[] chineseFamilyNameList;

    [SerializeField]
    string[] chineseNameList;

    [SerializeField]
    string[] japaneseFamilyNameList;

    [SerializeField]
    string[] japaneseNameList;

    public string GetRandomName()
    {
        // Japanese names are possible only when both Japanese lists have entries; Range(0, 2) on
        // ints excludes the upper bound, giving 0 or 1 with equal odds.
        int nameCountryType = 0;
        if (japaneseNameList.Length > 0 && japaneseFamilyNameList.Length > 0)
        {
            nameCountryType = UnityEngine.Random.Range(0, 2);
        }

        int family = 0, name = 0;
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        if (nameCountryType == 0)
        {
            // The int Range excludes the maximum, so a list of 3 gives indices 0 to 2; an empty
            // Chinese list gives 0, and indexing it throws IndexOutOfRangeException.
            family = UnityEngine.Random.Range(0, chineseFamilyNameList.Length);
            name = UnityEngine.Random.Range(0, chineseNameList.Length);
            sb.Append(chineseFamilyNameList[family]).Append(chineseNameList[name]);
        }
        else if (nameCountryType == 1)
        {
            family = UnityEngine.Random.Range(0, japaneseFamilyNameList.Length);
            name = UnityEngine.Random.Range(0, japaneseNameList.Length);
            sb.Append(japaneseFamilyNameList[family]).Append(japaneseNameList[name]);
        }
        return sb.ToString();
    }
}
