/*
 * Fills the stage name, recommended fight ability and remaining attempts from MemoryRoadMgr each
 * time the panel starts opening; the labels are not refreshed while it stays open. Fight checks
 * the stage config, prepares the battle and opens SingleBattlePanel. Home closes this panel
 * through MainSceneUIManager.
 */
using UnityEngine;

/// <summary>
/// 记忆之路界面: 下一关(名字、推荐战力)和今天剩余的次数; 挑战打开下一关的战斗准备(SingleBattlePanel), 由它开始战斗。
/// </summary>
[RequireComponent(typeof(OpenClosePanel))]
public class MemoryRoadPanel : MonoBehaviour
{
    public UIButton btnHome;
    public UIButton btnFight;
    public UILabel labelStageName;
    public UILabel labelRecommendFightAbility;
    public UILabel labelLeftTimes;

    private OpenClosePanel _openClosePanel;

    void Awake()
    {
        if (btnHome == null || btnFight == null || labelStageName == null || labelRecommendFightAbility == null || labelLeftTimes == null)
        {
            if (Global.DEBUG)
                Debug.LogError("MemoryRoadPanel component not bind!");
        }
        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnPanelStartOpen;
        EventDelegate.Add(btnHome.onClick, OnOpenMainPanel);
        EventDelegate.Add(btnFight.onClick, OnFightClick);
    }

    void OnDestroy()
    {
        if (_openClosePanel != null)
        {
            // Removes the handler added in Awake from this object's own OpenClosePanel.
            _openClosePanel.OnOpenStartEvent -= OnPanelStartOpen;
        }
    }

    void OnPanelStartOpen(object param)
    {
        MemoryRoadMgr mgr = Singleton<GameManager>.Instance.MemoryRoadMgr;
        MemoryRoadStageConfig config = Singleton<ConfigManager>.Instance.MemoryRoadStageConfig.GetConfigById(mgr.CurStageId);
        // A missing stage config leaves both labels empty rather than failing.
        labelStageName.text = config != null ? LanUtil.GetLanStr(config.LevelName) : string.Empty;
        labelRecommendFightAbility.text = config != null ? config.RecommendFightAbility.ToString() : string.Empty;
        labelLeftTimes.text = string.Format(LanUtil.GetLanStr(45), mgr.LeftTimes);
    }

    void OnFightClick()
    {
        MemoryRoadMgr mgr = Singleton<GameManager>.Instance.MemoryRoadMgr;
        // Same test as the invalid-stage case in CanStartMemoryRoad; a missing config shows a tip
        // instead of opening preparation.
        if (Singleton<ConfigManager>.Instance.MemoryRoadStageConfig.GetConfigById(mgr.CurStageId) == null)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(3856));
            return;
        }
        // Preparation is set before SingleBattlePanel opens, so that panel finds this stage's
        // enemy and fighter already set.
        mgr.PrepareMemoryRoad();
        Singleton<UIManager>.Instance.OpenPanel(PanelType.SingleBattlePanel, false, null, _openClosePanel);
    }

    void OnOpenMainPanel()
    {
        MainSceneUIManager mainSceneUIMgr = SceneSingleton<MainSceneUIManager>.Instance;
        // Without a MainSceneUIManager the button does nothing.
        if (mainSceneUIMgr != null)
        {
            mainSceneUIMgr.ClosePanel(PanelType.MemoryRoadPanel);
        }
    }
}
