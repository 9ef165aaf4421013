/*
 * Declares plain data structs with public fields and no behaviour. Those marked Serializable can
 * be stored by Unity in assets and edited in the inspector; the unmarked ones cannot. As value
 * types, all of them are copied on assignment.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Copying this struct copies the list reference, not the list, so both copies read and change the
/// same serverGroupList. A default instance leaves the list null.
/// </summary>
public struct ServerListInfo {
    public string version;
    public List<ServerGroupInfo> serverGroupList;
}

[Serializable]
public struct ShakeArguments {
    public float duration;
    public float frequency;
    public Vector3 amplitude;
}

[Serializable]
public struct SignRewardItem {
    public int itemId;
    public int itemCount;
    public int vipLv;
    public int multiply;
}

public struct SkeletonTime {
    public float time;
    public float timeSuddenPct;
}

[Serializable]
public struct SkillDescription {
    public int name;
    public int desc;
    public int skillId;
}

[Serializable]
public struct SkillSign {
    public int backColorId;
    public int descId;
}

[Serializable]
public struct StageUpNeed {
    public int characterId;
    public int relativeType;
    public int strId;
}

public struct SyncPlayer {
    public PlayerSyncInfo player;
    public CharacterSyncInfo character;
}

public struct SystemCampParam {
    public int condition;
    public int value;
}

/// <summary>
/// It has the same two int fields as SystemCampParam but is a distinct type, so values must be
/// copied field by field between the two.
/// </summary>
public struct SystemCampParamExtend {
    public int condition;
    public int value;
}

[Serializable]
public struct SystemItem {
    public SystemType systemType;
    /// <summary>
    /// As with any struct that holds a List, copies of a SystemItem share one sceneTypeList.
    /// </summary>
    public List<SceneType> sceneTypeList;
    public PanelType panelType;
    public bool isExclusive;
}

[Serializable]
public struct TargetSystem {
    public int systemType;
    public int param1;
    public int param2;
    public int param3;
}

[Serializable]
public struct TextTargetSystem {
    public int systemType;
    public int param1;
    public int param2;
    public int param3;
    public int param4;
}

[Serializable]
public struct TopArenaRule {
    public int maxSuperCaptain;
    public int maxCaptain;
    public int maxCommon;
}

[Serializable]
public struct TrainingBuff {
    public int buffId;
    public float maxPercent;
}

[Serializable]
public struct TrainingBuffMaxLv {
    public int buffId;
    public int maxLv;
}
