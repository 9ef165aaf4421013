/*
 * One recharge activity row: an int ActivityType, which RechargeActivityConfigs uses as its key,
 * plus icon data that ParseIconInfo fills from a cell's text through ConfigLoader.ParseStruct.
 */
using UnityEngine;

[System.Serializable]
public class RechargeActivityConfig
{
    [SerializeField]
    private int _activityType;

    [SerializeField]
    private ActivityIconInfo _iconInfo;

    public RechargeActivityConfig()
    {
    }

    public int ActivityType
    {
        get
        {
            return _activityType;
        }
        set
        {
            _activityType = value;
        }
    }

    public ActivityIconInfo IconInfo
    {
        get
        {
            return _iconInfo;
        }
        set
        {
            _iconInfo = value;
        }
    }

    public void ParseIconInfo(string text)
    {
        _iconInfo = ConfigLoader.ParseStruct<ActivityIconInfo>(text);
    }

    /// <summary>
    /// Value type, so IconInfo hands back a copy; edit fields on that copy and assign it back to
    /// change the config.
    /// </summary>
    [System.Serializable]
    public struct ActivityIconInfo
    {
        public int imgID;
        public int itemId;
        public int rewardNameId;
    }
}
