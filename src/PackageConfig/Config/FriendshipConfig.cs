/*
 * Serializable requirement entry pairing charId with a required level value.
 */
using UnityEngine;
using System;

[Serializable]
public class FriendshipRankNeed
{
    public int charId;
    public int level; //Rank的需求是星级，level需求是等级 
}
