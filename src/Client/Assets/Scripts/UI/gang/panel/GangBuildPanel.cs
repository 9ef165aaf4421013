/*
 * Shows one label per gang building with the description and effect text for the level the gang
 * currently reaches on that building. Rows are rebuilt on open, and whenever GangManager reports a
 * gang detail change while the panel is open, with labels reused by index. GetBuildLevel is public
 * and static. It finds the level by walking the building's level table upward from 1 against the
 * gang's build points and gang level.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 帮派建筑(帮派界面的建设按钮打开)：帮派建筑表的每个建筑一行，显示它的等级(帮派的建设点和帮派等级达到的建筑升级表里最高的等级)的描叙和效果；
/// 关闭按钮关闭界面。
/// </summary>
[RequireComponent(typeof(OpenClosePanel))]
public class GangBuildPanel : MonoBehaviour
{
    public UILabel template_build;
    public UIGrid grid;
    public UIButton closeBtn;

    private OpenClosePanel _selfOpenClosePanel;
    private List<UILabel> _buildList = new List<UILabel>();

    void Awake()
    {
        if (template_build == null || grid == null || closeBtn == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("Bind Error: bind objects can not be null.");
            }
            // An unbound field stops setup here, leaving the panel with no event handlers.
            return;
        }

        _selfOpenClosePanel = GetComponent<OpenClosePanel>();
        _selfOpenClosePanel.OnOpenStartEvent += OnPanelStartOpen;
        Singleton<GameManager>.Instance.GangMgr.OnGangDetailChangeEvent += UpdateBuildList;
        template_build.gameObject.SetActive(false);
        EventDelegate.Add(closeBtn.onClick, OnCloseClick);
    }

    void OnDestroy()
    {
        if (_selfOpenClosePanel != null)
        {
            _selfOpenClosePanel.OnOpenStartEvent -= OnPanelStartOpen;
        }

        GameManager gameMgr = Singleton<GameManager>.Instance;
        if (gameMgr != null)
        {
            gameMgr.GangMgr.OnGangDetailChangeEvent -= UpdateBuildList;
        }
    }

    private void OnPanelStartOpen(object param)
    {
        UpdateBuildList();
    }

    private void UpdateBuildList()
    {
        // Change events that arrive while the panel is closed are ignored; OnPanelStartOpen
        // refreshes on the next open.
        if (_selfOpenClosePanel.IsOpened == false)
        {
            return;
        }

        ConfigManager configMgr = Singleton<ConfigManager>.Instance;
        List<GangBuildConfig> builds = configMgr.GangBuildConfig.GetGangBuildlList();
        for (int i = 0; i < builds.Count; i++)
        {
            if (i >= _buildList.Count)
            {
                // A clone is created only when the building count outgrows the pool; existing
                // labels are reused by index.
                _buildList.Add(Instantiate<UILabel>(template_build, grid.transform));
            }
            // The level row is found by an id built from the building id and the computed level.
            // When no row exists for that pair, including level 0, the label gets an empty string.
            GangBuildLevelConfig levelConfig = configMgr.GangBuildLevelConfig.FindConfigById(GangBuildLevelConfig.GetConfigId(builds[i].BuildID, GetBuildLevel(builds[i].BuildID)));
            _buildList[i].gameObject.SetActive(true);
            _buildList[i].text = levelConfig == null ? string.Empty : LanUtil.GetLanStr(levelConfig.DescID) + "\n" + LanUtil.GetLanStr(levelConfig.EffectDesc);
        }
        grid.Reposition();
    }

    /// <summary>建筑的等级：帮派的建设点和帮派等级达到的最高等级，没有达到的为 0</summary>
    public static int GetBuildLevel(int buildId)
    {
        GangDetailInfo gangDetail = Singleton<GameManager>.Instance.GangMgr.GangDetail;
        GangBuildLevelConfigs levelConfigs = Singleton<ConfigManager>.Instance.GangBuildLevelConfig;
        int level = 0;
        GangBuildLevelConfig config;
        // Each pass tests level + 1: the row must exist, its BuildExp must not exceed
        // GangBuildPoint, and its NeedGangLevel must not exceed the gang level. Example: with 500
        // points and rows needing 100, 400 and 900, the third check fails and 2 is returned. The
        // first failing or missing level ends the walk, even if a higher one would pass.
        while ((config = levelConfigs.FindConfigById(GangBuildLevelConfig.GetConfigId(buildId, level + 1))) != null
            && config.BuildExp <= gangDetail.GangBuildPoint && config.NeedGangLevel <= gangDetail.Level)
        {
            level++;
        }
        return level;
    }

    private void OnCloseClick()
    {
        _selfOpenClosePanel.ClosePanel();
    }
}
