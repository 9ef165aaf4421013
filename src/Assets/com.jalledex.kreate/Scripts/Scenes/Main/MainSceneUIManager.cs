/*
 * Maps each system to its panel and scene list and opens system panels. It keeps a history of
 * exclusive panels so that going back reopens the previous one. Only one exclusive panel is open
 * at a time, and the last history entry is the current one; the history is dropped once that panel
 * has been closed some other way. A system chosen before leaving the main scene is kept in static
 * fields and opened by Start when the scene loads again.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 主场景的系统界面管理：系统(SystemType) -> 界面(SystemItem)，打开/关闭系统界面，
/// 独占界面一次只开一个并记住打开顺序(返回上一个系统)，跳转到目标系统，切换主场景中的场景。
/// 从战斗返回主场景时打开 SetCurSystem 记下的系统。
/// </summary>
public class MainSceneUIManager : SceneSingleton<MainSceneUIManager>
{
    public List<SystemItem> systemList = new List<SystemItem>();

    // 返回主场景后要打开的系统
    private static SystemType _curSystem = SystemType.None;
    /// <summary>
    /// Static so the values survive the scene being unloaded and loaded again.
    /// </summary>
    private static int _curSystemParam1;
    private static int _curSystemParam2;

    // 打开过的独占界面，最后一个是当前的
    private List<PanelType> _exclusivePanelList = new List<PanelType>();

    /// <summary>记下返回主场景后要打开的系统</summary>
    public static void SetCurSystem(SystemType systemType, int param1 = 0, int param2 = 0)
    {
        _curSystem = systemType;
        _curSystemParam1 = param1;
        _curSystemParam2 = param2;
    }

    void Start()
    {
        if (_curSystem == SystemType.None)
        {
            return;
        }

        TargetSystem target = new TargetSystem();
        target.systemType = (int)_curSystem;
        target.param1 = _curSystemParam1;
        target.param2 = _curSystemParam2;
        // Cleared before opening, so a later reload of the scene does not open the same system
        // again.
        SetCurSystem(SystemType.None);
        OpenTargetSystem(target);
    }

    public SystemItem GetSystemInfo(SystemType systemType)
    {
        for (int i = 0; i < systemList.Count; ++i)
        {
            if (systemList[i].systemType == systemType)
            {
                return systemList[i];
            }
        }

        if (Global.DEBUG)
        {
            Debug.LogWarning(string.Format("Failed to find system info: {0}", systemType));
        }
        // An unknown system gets a placeholder with PanelType.None, which OpenTargetSystem treats
        // as nothing to open.
        return new SystemItem { systemType = SystemType.None, panelType = PanelType.None };
    }

    /// <summary>打开界面；独占界面先关掉当前的独占界面</summary>
    public void OpenPanel(PanelType panelType, bool isExclusive, object param = null)
    {
        UIManager uiMgr = Singleton<UIManager>.Instance;
        if (isExclusive)
        {
            ForgetClosedSystems();
            int count = _exclusivePanelList.Count;
            // Reopening the current exclusive panel does not close it; any other exclusive panel
            // replaces it.
            if (count > 0 && _exclusivePanelList[count - 1] != panelType)
            {
                uiMgr.ClosePanel(_exclusivePanelList[count - 1], true);
            }
            // Remove then Add moves the panel to the end without leaving a duplicate in the
            // history.
            _exclusivePanelList.Remove(panelType);
            _exclusivePanelList.Add(panelType);
        }
        uiMgr.OpenPanel(panelType, false, param);
    }

    public void ClosePanel(PanelType panelType)
    {
        _exclusivePanelList.Remove(panelType);
        Singleton<UIManager>.Instance.ClosePanel(panelType);
    }

    /// <summary>关闭当前独占界面，回到上一个打开的系统；没有时回到主界面。独占界面上打开的界面先关，回到打开它的界面</summary>
    public void OpenPreSystem()
    {
        UIManager uiMgr = Singleton<UIManager>.Instance;
        List<OpenClosePanel> openedList = uiMgr.CurOpenedPanelList;
        for (int i = openedList.Count - 1; i >= 0; i--)
        {
            OpenClosePanel opened = openedList[i];
            // Non-exclusive main panels opened from another panel are closed first, newest first,
            // going back to the panel that opened them.
            if (opened.PrePanel != null && opened.PanelGroup == PanelGroup.Main && !_exclusivePanelList.Contains(opened.panelType))
            {
                opened.Close(false);
                if (!opened.PrePanel.IsOpened)
                {
                    uiMgr.OpenPrePanel(opened);
                }
                return;
            }
        }
        ForgetClosedSystems();
        int count = _exclusivePanelList.Count;
        if (count == 0)
        {
            OpenMainPanel();
            return;
        }

        // Example: history [Bag, Shop] closes Shop and reopens Bag; history [Bag] closes Bag and
        // opens nothing.
        uiMgr.ClosePanel(_exclusivePanelList[count - 1]);
        _exclusivePanelList.RemoveAt(count - 1);
        if (count > 1)
        {
            uiMgr.OpenPanel(_exclusivePanelList[count - 2]);
        }
    }

    // 当前独占界面自己关掉了(没有经过这里)：已回到主界面，之前的打开顺序作废
    void ForgetClosedSystems()
    {
        int count = _exclusivePanelList.Count;
        OpenClosePanel current = count > 0 ? Singleton<UIManager>.Instance.GetPanel(_exclusivePanelList[count - 1]) : null;
        // An empty history, or a top panel that is still open, leaves the history unchanged.
        if (count > 0 && (current == null || !current.IsOpened))
        {
            _exclusivePanelList.Clear();
        }
    }

    /// <summary>关闭所有系统界面，回到主界面</summary>
    public void OpenMainPanel()
    {
        _exclusivePanelList.Clear();
        Singleton<UIManager>.Instance.CloseAllPanel(PanelGroup.Main);
    }

    /// <summary>打开目标系统的界面(参数为 target)，可以返回到当前系统</summary>
    public void OpenTargetSystem(TargetSystem target)
    {
        SystemType systemType = (SystemType)target.systemType;
        SystemItem systemItem = GetSystemInfo(systemType);
        if (systemItem.panelType == PanelType.None)
        {
            return;
        }

        List<SceneType> sceneTypeList = systemItem.sceneTypeList;
        MainSceneManager sceneMgr = SceneSingleton<MainSceneManager>.Instance;
        // If the system lists scenes and the current scene is not among them, this first moves to
        // the first listed scene.
        if (sceneMgr != null && sceneTypeList != null && sceneTypeList.Count > 0
            && !sceneTypeList.Contains(sceneMgr.CurSceneType))
        {
            sceneMgr.MoveToScene(sceneTypeList[0]);
        }
        // The target itself is passed as the panel's parameter, so the panel can read param1 and
        // param2.
        OpenPanel(systemItem.panelType, systemItem.isExclusive, target);
    }

    /// <summary>跳转到目标系统：先关闭所有系统界面，不再返回当前系统</summary>
    public void OpenTargetSystemEx(TargetSystem target)
    {
        OpenMainPanel();
        OpenTargetSystem(target);
    }

    public bool MoveToScene(SceneType sceneType, bool isTeleport = false, int param1 = 0)
    {
        MainSceneManager sceneMgr = SceneSingleton<MainSceneManager>.Instance;
        if (sceneMgr == null)
        {
            return false;
        }
        return sceneMgr.MoveToScene(sceneType, isTeleport, param1);
    }
}
