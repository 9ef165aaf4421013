/*
 * On each open it builds a display-only SoulResonance for every config row and buckets the rows by
 * GroupId. It then builds a SoulResonanceGroupInfo per bucket to get its level and description
 * text. Icons and group labels are cloned from hidden templates into pools that grow as needed and
 * are reused on later opens. Groups appear in the order their first row appears in the config
 * list.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 灵魂共鸣(熔炉界面的灵魂共鸣按钮打开)：灵魂共鸣表的每个共鸣一个图标，等级为与之共鸣的角色的阶 + 1(玩家未解锁这个角色时为 0)；
/// 每个共鸣组(SoulResonanceGroupInfo)一行：组的等级带来的加成。关闭按钮关闭界面。
/// </summary>
[RequireComponent(typeof(OpenClosePanel))]
public class SoulResonancePanel : MonoBehaviour
{
    public SoulResonanceIco template_ico;
    public UIGrid icoGrid;
    public UILabel template_groupDesc;
    public UIGrid groupGrid;
    public UIButton btnClose;

    private OpenClosePanel _openClosePanel;
    private List<SoulResonanceIco> _icoList = new List<SoulResonanceIco>();
    private List<UILabel> _groupDescList = new List<UILabel>();

    void Awake()
    {
        // A missing binding is only logged, and only in debug builds; Awake carries on with the
        // steps below.
        if (template_ico == null || icoGrid == null || template_groupDesc == null || groupGrid == null || btnClose == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("SoulResonancePanel component not bind");
            }
        }

        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnPanelOpenStart;
        // Templates stay hidden so only their clones show in the grids.
        template_ico.gameObject.SetActive(false);
        template_groupDesc.gameObject.SetActive(false);
        EventDelegate.Add(btnClose.onClick, OnClose);
    }

    void OnDestroy()
    {
        if (_openClosePanel != null)
        {
            _openClosePanel.OnOpenStartEvent -= OnPanelOpenStart;
        }
    }

    private void OnPanelOpenStart(object param)
    {
        MainPlayer mainPlayer = Singleton<GameManager>.Instance.MainPlayer;
        List<int> groupIds = new List<int>();
        Dictionary<int, List<SoulResonance>> groups = new Dictionary<int, List<SoulResonance>>();
        List<SoulResonanceConfig> configs = Singleton<ConfigManager>.Instance.SoulResonanceConfig.ConfigList;
        for (int i = 0; i < configs.Count; i++)
        {
            Character character = mainPlayer.FindCharacterById(configs[i].CharacterId);
            SoulResonance soulResonance = new SoulResonance();
            soulResonance.SkillId = configs[i].Id;
            // For example, an unlocked character at stage 2 gives level 3; a missing or locked
            // character gives 0.
            soulResonance.Level = character == null || !character.IsUnlocked ? 0 : character.Stage + 1;
            soulResonance.IsEnable = 1;
            // The pool grows only when this open has more rows than any earlier open created.
            if (i >= _icoList.Count)
            {
                _icoList.Add(Instantiate<SoulResonanceIco>(template_ico, icoGrid.transform));
            }
            _icoList[i].gameObject.SetActive(true);
            _icoList[i].UpdateSoulResonance(soulResonance);
            // groupIds keeps the order in which groups are first seen, because the dictionary
            // alone is not used for ordering.
            if (!groups.ContainsKey(configs[i].GroupId))
            {
                groupIds.Add(configs[i].GroupId);
                groups.Add(configs[i].GroupId, new List<SoulResonance>());
            }
            groups[configs[i].GroupId].Add(soulResonance);
        }
        for (int i = 0; i < groupIds.Count; i++)
        {
            SoulResonanceGroupInfo group = new SoulResonanceGroupInfo(groupIds[i], groups[groupIds[i]]);
            // The level and buff must be computed before GetSoulResonanceGroupDesc reads them.
            group.UpdateLevelAndBuff();
            if (i >= _groupDescList.Count)
            {
                _groupDescList.Add(Instantiate<UILabel>(template_groupDesc, groupGrid.transform));
            }
            _groupDescList[i].gameObject.SetActive(true);
            _groupDescList[i].text = group.GetSoulResonanceGroupDesc();
        }
        // Reposition runs after all items are activated so the grids lay out the current set.
        icoGrid.Reposition();
        groupGrid.Reposition();
    }

    private void OnClose()
    {
        _openClosePanel.ClosePanel();
    }
}
