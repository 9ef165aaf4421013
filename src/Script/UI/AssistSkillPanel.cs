/*
 * Keeps a grid of toggles in step with the assist skills whose level is above zero: one toggle per
 * skill, in list order. Awake hides the template and subscribes to the panel's open event and the
 * assist manager's selection-changed event, so the grid refreshes when the panel opens and after
 * each selection change. Toggles are created on demand and reused, never destroyed. When the user
 * flips a toggle, it becomes an enable or disable request, and the next refresh sets the toggle
 * again from IsUsed.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 辅助技能界面(战前准备的 AssistSkillChange 打开)：列出获得的辅助技能，一个技能一个开关，
/// 打开即加入出战、关上即移出(AssistSkillMgr 的请求，服务器回复后刷新)
/// </summary>
[RequireComponent(typeof(OpenClosePanel))]
public class AssistSkillPanel : MonoBehaviour
{
    public UIGrid skillGrid;
    public UIToggle templateSkill;              //技能开关模板

    private OpenClosePanel _openClosePanel;
    private List<AssistSkill> _skillList = new List<AssistSkill>();
    /// <summary>
    /// Toggle i shows _skillList[i]. This list can be longer than _skillList, and the extra toggles
    /// are hidden.
    /// </summary>
    private List<UIToggle> _skillToggleList = new List<UIToggle>();

    void Awake()
    {
        if (skillGrid == null || templateSkill == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("AssistSkillPanel bind error");
            }
            return;
        }

        // The template stays inactive so that only its clones appear in the grid; the refresh
        // activates the clones it needs.
        templateSkill.gameObject.SetActive(false);
        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnOpenStart;
        Singleton<GameManager>.Instance.Assist.SelectedAssistSkillChangedEvent += UpdateSkills;
    }

    void OnDestroy()
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        if (gameMgr != null)
        {
            gameMgr.Assist.SelectedAssistSkillChangedEvent -= UpdateSkills;
        }
    }

    void OnOpenStart(object param)
    {
        UpdateSkills();
    }

    private void UpdateSkills()
    {
        _skillList = Singleton<GameManager>.Instance.Assist.AssistSkillList.FindAll(skill => skill.Level > 0);
        // The pool only grows. For example, 3 toggles and 5 skills adds 2 toggles, while 5 toggles
        // and 3 skills hides the last 2.
        while (_skillToggleList.Count < _skillList.Count)
        {
            UIToggle toggle = NGUITools.AddChild(skillGrid.gameObject, templateSkill.gameObject).GetComponent<UIToggle>();
            EventDelegate.Add(toggle.onChange, OnSkillToggle);
            _skillToggleList.Add(toggle);
        }
        for (int i = 0; i < _skillToggleList.Count; i++)
        {
            UIToggle toggle = _skillToggleList[i];
            toggle.gameObject.SetActive(i < _skillList.Count);
            if (i < _skillList.Count)
            {
                // Setting value can fire onChange. OnSkillToggle then finds the value equal to
                // IsUsed and returns, so a refresh sends no request.
                toggle.value = _skillList[i].IsUsed;
                ResourceConfig iconAtlasConfig = null;
                ResourceConfig.Resource skillResource = ResourceConfig.GetResource(ResourceConfig.ResourceType.AssistSkill, _skillList[i].Id, out iconAtlasConfig);
                UISprite skillImg = toggle.GetComponentInChildren<UISprite>();
                // The icon is updated only when a resource is found. Otherwise the reused toggle
                // keeps the sprite it showed before.
                if (skillResource != null && skillImg != null)
                {
                    skillImg.atlas = iconAtlasConfig.IconAtlas;
                    skillImg.spriteName = skillResource.iconSprite;
                }
            }
        }
        skillGrid.Reposition();
    }

    private void OnSkillToggle()
    {
        // UIToggle.current tells which pooled toggle fired. Hidden or unknown toggles are filtered
        // out by the index checks.
        int index = _skillToggleList.IndexOf(UIToggle.current);
        if (index < 0 || index >= _skillList.Count || UIToggle.current.value == _skillList[index].IsUsed)
        {
            return;
        }

        AssistSkillMgr assistMgr = Singleton<GameManager>.Instance.Assist;
        if (UIToggle.current.value)
        {
            assistMgr.EnableAssistSkill(_skillList[index].Id);
        }
        else
        {
            assistMgr.DisableAssistSkill(_skillList[index].Id);
        }
    }

    public void ClosePanel()
    {
        Singleton<UIManager>.Instance.ClosePanel(PanelType.AssistSkillPanel);
    }
}
