/*
 * Hosts a list of menu items and a home button. Awake subscribes to every item's click, the home
 * button and the open-start event of the required OpenClosePanel. Each time the panel starts
 * opening, every item's lock display is refreshed. A click asks SystemUnLockMgr whether the system
 * is unlocked. If it is locked, a tip naming the required level is shown; otherwise
 * MainSceneUIManager opens the target system. The home button closes this panel through the same
 * manager.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// This guarantees the OpenClosePanel that GetComponent fetches in Awake.
/// </summary>
[RequireComponent(typeof(OpenClosePanel))]
public class EventMenuPanel : MonoBehaviour {

    public List<EventMenuItem> menuList;
    public UIButton btnHome;
    OpenClosePanel _openClosePanel;

    void Awake()
    {
        if (btnHome == null )
        {
            if (Global.DEBUG)
                Debug.LogError("EventMenuPanel component not bind");
        }

        _openClosePanel = GetComponent<OpenClosePanel>();

        for (int i = 0; i < menuList.Count; i++)
        {
            menuList[i].OnClickMenuEvent += OnClickMenu;       
        }

        EventDelegate.Add(btnHome.onClick, OnOpenMainPanel);
        _openClosePanel.OnOpenStartEvent += OnPanelStartOpen;
    }

    void OnDestroy()
    {
        if (_openClosePanel != null)
        {
            _openClosePanel.OnOpenStartEvent -= OnPanelStartOpen;
        }
    }

    void OnClickMenu(TargetSystem target)
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        SystemType systemType = (SystemType)target.systemType;
        // The click result comes from SystemUnLockMgr, not from the item's own level comparison.
        bool isSystemUnlock = gameMgr.SystemUnLockMgr.IsSystemUnlock(systemType, 0);


        if (!isSystemUnlock)
        {
            // This generic message is used for any locked type that has no branch below.
            string errorMsg = LanUtil.GetLanStr(4206);

            if (systemType == SystemType.Destiny)
            {
                // Each branch formats its own localized string with the same level field that
                // EventMenuItem reads, so the tip matches the label shown on the button.
                errorMsg = string.Format(LanUtil.GetLanStr(3306), DestinyMgr.GetDestinyFightSetting().NeedPlayerLevel);
            }
            else if (systemType == SystemType.Discovery)
            {
                errorMsg = string.Format(LanUtil.GetLanStr(3604), DiscoveryMgr.GetDiscoverySetting().NeedPlayerLevel);
            }
            else if (systemType == SystemType.Soultrial)
            {
                errorMsg = string.Format(LanUtil.GetLanStr(2903), SoulTrialMgr.GetSoultrialSetting().NeedPlayerLevel);
            }
            else if (systemType == SystemType.Arena)
            {
                errorMsg = string.Format(LanUtil.GetLanStr(2522), ArenaMgr.ArenaSetting.Level);
            }
            else if (systemType == SystemType.Butterfly)
            {
                errorMsg = string.Format(LanUtil.GetLanStr(3218), ButterflyMgr.ButterflySetting.RequireLevel);
            }
            else if (systemType == SystemType.LimitArena)
            {
                errorMsg = string.Format(LanUtil.GetLanStr(6709), LimitArenaMgr.GetLimitArenaSetting().ActiveLevel);
            }
            else if (systemType == SystemType.MemoryRoad)
            {
                errorMsg = string.Format(LanUtil.GetLanStr(103001), MemoryRoadMgr.GetMemoryRoadSetting().ActiveLevel);
            }
            else if (systemType == SystemType.Unlimit)
            {
                errorMsg = string.Format(LanUtil.GetLanStr(103703), UnlimitMgr.GetUnlimitFightSetting().NeedPlayerLevel);
            }
            else if (systemType == SystemType.TopArena)
            {
                errorMsg = string.Format(LanUtil.GetLanStr(104505), TopArenaMgr.GetTopArenaSetting().OpenLevel);
            }
            else if (systemType == SystemType.AdvanceTrial)
            {
                errorMsg = string.Format(LanUtil.GetLanStr(105512), AdvanceTrialMgr.GetAdvanceTrialSetting().ActiveLevel);
            }
            else if (systemType == SystemType.Escort)
            {
                errorMsg = string.Format(LanUtil.GetLanStr(101527), EscortMgr.GetThroughBoundedSetting().OpenLevel);
            }
            else if (systemType == SystemType.WorldBoss)
            {
                errorMsg = string.Format(LanUtil.GetLanStr(801051), WorldBossMgr.GetWorldBossSetting().NeedLevel);
            }
            else if (systemType == SystemType.Warriors)
            {
                errorMsg = string.Format(LanUtil.GetLanStr(801049), WarriorsMgr.GetWarriorsSetting().SystemOpenLevel);
            }
            // The tip is shown once, with either the generic or the formatted message.
            Singleton<AlertMgr>.Instance.OpenSimpleTips(errorMsg, null);
        }
        else
        {
            MainSceneUIManager mainSceneUIMgr = SceneSingleton<MainSceneUIManager>.Instance;
            // If no MainSceneUIManager instance exists, an unlocked click does nothing.
            if (mainSceneUIMgr != null)
            {
                mainSceneUIMgr.OpenTargetSystem(target);
            }
        }
    }

    void OnPanelStartOpen(object param)
    {
        // Refreshing on every open start means a level gained since the last opening is reflected
        // before the panel is seen.
        for (int i = 0; i < menuList.Count; i++)
        {
            menuList[i].UpdateMenuItemState();
        }
    }

    /// <summary>
    /// 返回到游戏主界面
    /// </summary>
    public void OnOpenMainPanel()
    {
        MainSceneUIManager mainSceneUIMgr = SceneSingleton<MainSceneUIManager>.Instance;
        if (mainSceneUIMgr != null)
        {
            // The panel is closed through MainSceneUIManager; nothing happens if that instance is
            // null.
            mainSceneUIMgr.ClosePanel(PanelType.EventMenuPanel);
        }
    }
}
