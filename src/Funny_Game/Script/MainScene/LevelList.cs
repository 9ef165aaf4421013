/*
 * Drives a fixed pool of level buttons, collected once in Awake from levelGrid. Each panel open
 * passes a scene id, and UpdateLevelList maps that scene's level ids onto the buttons by index,
 * hiding the extra buttons. Button index i always means the i-th level of the current scene, so
 * clicks and AutoGame re-read the ids through GetLevels instead of storing them. Lock state, stars
 * and the selection mark all come from MissionMgr at its current Difficulty.
 */
using UnityEngine;
using System.Collections.Generic;

// 关卡面板里一个场景的关卡列表：levelGrid 下场景的每个关卡一个按钮(子节点 name 关卡名、stars 得到的星，
// 未开启的关卡按钮不可用)，选中的关卡有选中标记；点击开启的关卡选中它并打开战斗准备界面
[RequireComponent(typeof(OpenClosePanel))]
public class LevelList : MonoBehaviour
{
    public UIGrid levelGrid;
    public GameObject selectMark;

    private OpenClosePanel _openClosePanel;
    private int _sceneId;
    private List<UIButton> _levelButtons = new List<UIButton>(); // 场景的关卡，按顺序

    private void Awake()
    {
        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnPanelStartOpen;
        // Passing true includes inactive children, so buttons hidden for an earlier scene stay in
        // the pool. The order of this list becomes the index used by clicks.
        _levelButtons.AddRange(levelGrid.GetComponentsInChildren<UIButton>(true));
        for (int i = 0; i < _levelButtons.Count; i++)
        {
            // Copying i into a local gives each lambda its own index. Capturing the for-loop
            // variable directly would make every button report the final count.
            int index = i;
            EventDelegate.Add(_levelButtons[i].onClick, () => OnLevelClick(index));
        }
    }

    private void OnDestroy()
    {
        if (_openClosePanel != null)
        {
            _openClosePanel.OnOpenStartEvent -= OnPanelStartOpen;
        }
    }

    private void OnPanelStartOpen(object param)
    {
        // The open parameter must be a boxed int scene id.
        UpdateLevelList((int)param);
    }

    private List<int> GetLevels()
    {
        // Uses _sceneId, so it returns the levels of the scene last passed to UpdateLevelList.
        return Singleton<ConfigManager>.Instance.Scene.GetConfigById(_sceneId).GetLevelList();
    }

    // 场景的关卡：名字、状态、星
    public void UpdateLevelList(int sceneId)
    {
        _sceneId = sceneId;
        ConfigManager configMgr = Singleton<ConfigManager>.Instance;
        MissionMgr mission = Singleton<GameManager>.Instance.Mission;
        List<int> levels = GetLevels();
        for (int i = 0; i < _levelButtons.Count; i++)
        {
            UIButton button = _levelButtons[i];
            // Buttons beyond the scene's level count are hidden. If the scene has more levels than
            // buttons, the extra levels get no button.
            bool isShow = i < levels.Count;
            button.gameObject.SetActive(isShow);
            if (!isShow)
            {
                continue;
            }
            int levelId = levels[i];
            button.transform.Find("name").GetComponent<UILabel>().text = LanUtil.GetLanStr(configMgr.Level.GetConfigById(levelId).LevelName);
            // A button is usable for every state except Locked at the current difficulty.
            button.isEnabled = mission.GetLevelState(levelId, mission.Difficulty) != LevelState.Locked;
            ClearanceInfo clearInfo = mission.GetLevelClearInfo(levelId, mission.Difficulty);
            LevelDifficultyConfig config = configMgr.LevelDifficulty.GetLevelDifficutyConfig(levelId, (int)mission.Difficulty);
            // The total is the length of EvaluateStar, or 0 when the difficulty config or its
            // array is missing. For example, 2 earned of 3 shows "2/3", and an uncleared level
            // shows "0/3".
            int starCount = config != null && config.EvaluateStar != null ? config.EvaluateStar.Length : 0;
            button.transform.Find("stars").GetComponent<UILabel>().text = string.Format("{0}/{1}", clearInfo != null ? clearInfo.GetEvaluateStars().Count : 0, starCount);
        }
        // Re-lays the grid after buttons were shown or hidden, before the selection mark copies a
        // button position.
        levelGrid.Reposition();
        UpdateSelectLevel();
    }

    // 选中标记在当前选中的关卡上
    public void UpdateSelectLevel()
    {
        // IndexOf returns -1 when the current level is not in this scene, which hides the mark.
        // The upper bound hides it when the level has no button.
        int index = GetLevels().IndexOf(Singleton<GameManager>.Instance.Mission.CurLevel);
        selectMark.SetActive(index >= 0 && index < _levelButtons.Count);
        if (selectMark.activeSelf)
        {
            selectMark.transform.position = _levelButtons[index].transform.position;
        }
    }

    // 自动化：打最新开启的关卡
    public void AutoGame()
    {
        if (!AutoGameManager.Instance.IsAutoGame)
        {
            return;
        }
        MissionMgr mission = Singleton<GameManager>.Instance.Mission;
        List<int> levels = GetLevels();
        // Scans from the last level backwards, so the first unlocked one found is the latest
        // opened. If every level is locked, nothing happens.
        for (int i = levels.Count - 1; i >= 0; i--)
        {
            if (mission.GetLevelState(levels[i], mission.Difficulty) != LevelState.Locked)
            {
                OnLevelClick(i);
                return;
            }
        }
    }

    private void OnLevelClick(int index)
    {
        MissionMgr mission = Singleton<GameManager>.Instance.Mission;
        // The index comes from the button order, resolved against the current scene's list at
        // click time.
        int levelId = GetLevels()[index];
        // A locked level shows a tip instead of starting. AutoGame only passes unlocked indices,
        // so it never takes this branch.
        if (mission.GetLevelState(levelId, mission.Difficulty) == LevelState.Locked)
        {
            AlertMgr.Instance.OpenSimpleTips(LanUtil.GetLanStr(3817));
            return;
        }
        // Order matters: the mission records the level first, then battle preparation is reset
        // with this level's enemy, then the battle panel opens.
        mission.PrepareLevel(levelId, mission.Difficulty);
        LevelConfig level = Singleton<ConfigManager>.Instance.Level.GetConfigById(levelId);
        Singleton<GameManager>.Instance.BattlePrepareMgr.ResetPrepareBattle(BattleSystemType.Mission, mission.FightingCharacter, level.EnemyId, null);
        LevelPanel levelPanel = GetComponentInParent<LevelPanel>();
        // Passes the parent LevelPanel's OpenClosePanel, or null when this list is not under a
        // LevelPanel.
        Singleton<UIManager>.Instance.OpenPanel(PanelType.SingleBattlePanel, false, null, levelPanel != null ? levelPanel.GetComponent<OpenClosePanel>() : null);
    }
}
