/*
 * Drives one menu button for the game system chosen in the inspector. Awake wires the button and
 * writes the system type into a TargetSystem that every click passes to OnClickMenuEvent.
 * UpdateMenuItemState compares the player's level with the open level read from that system's
 * settings. When the player's level is too low, it shows a level-limit label and icon and
 * desaturates the image.
 */
using UnityEngine;

public class EventMenuItem : MonoBehaviour
{

    public delegate void OnClickMenu(TargetSystem target);


    public UILabel labLevelLimit;
    public UISprite levelLimit;
    public UISprite img;
    public UIButton btn;
    public SystemType systemType;



    public event OnClickMenu OnClickMenuEvent;
    /// <summary>
    /// One instance is reused for every click; its systemType is set only in Awake, so a later
    /// change to the systemType field is not carried into it.
    /// </summary>
    TargetSystem _targetSystem = new TargetSystem();

    void Awake()
    {
        if (labLevelLimit == null || levelLimit == null || img == null || btn == null)
        {
            if (Global.DEBUG)
                Debug.LogError("EventMenuItem component not bind! ");
        }

        EventDelegate.Add(btn.onClick, OnClickBtn);
        // The enum is stored as an int and cast back to SystemType by the receiver.
        _targetSystem.systemType = (int)systemType;
    }

    void OnClickBtn()
    {
        if (OnClickMenuEvent != null)
        {
            OnClickMenuEvent(_targetSystem);
        }
    }

    /// <summary>
    /// //更新当前按钮对应玩法系统的解锁 菜单状态
    /// </summary>
    public void UpdateMenuItemState()
    {
        int openLevel = GetOpenLevel();

        MainPlayer player = Singleton<GameManager>.Instance.MainPlayer;
        // The item counts as locked only when the open level is strictly greater. For example,
        // with an open level of 20, a player at level 20 is unlocked, and a player at 19 sees the
        // label formatted with 20.
        if (openLevel > player.PlayerInfo.PlayerLevel)
        {
            labLevelLimit.text = string.Format(LanUtil.GetLanStr(4003), openLevel);
            labLevelLimit.gameObject.SetActive(true);
            levelLimit.gameObject.SetActive(true);
            // The shared desaturate material greys the image; assigning null below restores the
            // normal look.
            img.CustomMaterial = Singleton<UIManager>.Instance.DesaturateMaterial;
        }
        else
        {
            labLevelLimit.gameObject.SetActive(false);
            levelLimit.gameObject.SetActive(false);
            img.CustomMaterial = null;
        }
    }

    int GetOpenLevel()
    {
        // Types without a case keep 0, which shows as unlocked for any player level of 0 or more.
        int openLevel = 0;

        // Each system stores its required level in a differently named settings field; the same
        // fields are used for the lock tips in EventMenuPanel.
        switch (systemType)
        {
            case SystemType.Soultrial:
                openLevel = SoulTrialMgr.GetSoultrialSetting().NeedPlayerLevel;
                break;
            case SystemType.Discovery:
                openLevel = DiscoveryMgr.GetDiscoverySetting().NeedPlayerLevel;
                break;
            case SystemType.Destiny:
                openLevel = DestinyMgr.GetDestinyFightSetting().NeedPlayerLevel;
                break;
            case SystemType.Arena:
                openLevel = ArenaMgr.ArenaSetting.Level;
                break;
            case SystemType.Butterfly:
                openLevel = ButterflyMgr.ButterflySetting.RequireLevel;
                break;
            case SystemType.LimitArena:
                openLevel = LimitArenaMgr.GetLimitArenaSetting().ActiveLevel;
                break;
            case SystemType.MemoryRoad:
                openLevel = MemoryRoadMgr.GetMemoryRoadSetting().ActiveLevel;
                break;
            case SystemType.Unlimit:
                openLevel = UnlimitMgr.GetUnlimitFightSetting().NeedPlayerLevel;
                break;
            case SystemType.TopArena:
                openLevel = TopArenaMgr.GetTopArenaSetting().OpenLevel;
                break;
            case SystemType.Warriors:
                openLevel = WarriorsMgr.GetWarriorsSetting().SystemOpenLevel;
                break;
            case SystemType.AdvanceTrial:
                openLevel = AdvanceTrialMgr.GetAdvanceTrialSetting().ActiveLevel;
                break;
            case SystemType.Escort:
                openLevel = EscortMgr.GetThroughBoundedSetting().OpenLevel;
                break;
            case SystemType.WorldBoss:
                openLevel = WorldBossMgr.GetWorldBossSetting().NeedLevel;
                break;
            default:
                break;
        }

        return openLevel;
    }
}
