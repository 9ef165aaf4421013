/*
 * Toggles map by index to the player's unlocked ids. toggleList and icoList are parallel inspector
 * lists, and only the first N toggles are shown, where N is the unlocked count. The open parameter
 * seeds SelectSoulResonanceMgr, toggle changes are passed on to Select, and Confirm or Close shut
 * the panel and then raise ConfirmSelect with true or false.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 选择要带进战斗的灵魂共鸣(打开参数为已带的共鸣 id)：玩家已解锁的共鸣各一个开关(图标)，选择交给 SelectSoulResonanceMgr；
/// 确认按钮确认选择，关闭按钮取消，都关闭界面。
/// </summary>
[RequireComponent(typeof(OpenClosePanel))]
public class SoulResonanceSelectPanel : MonoBehaviour
{
    public List<UIToggle> toggleList;
    public List<SoulResonanceIco> icoList;
    public UIButton btnConfirm;
    public UIButton btnClose;

    private OpenClosePanel _openClosePanel;
    private List<int> _soulResonanceIds = new List<int>();

    void Awake()
    {
        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnPanelOpenStart;
        EventDelegate.Add(btnConfirm.onClick, OnConfirm);
        EventDelegate.Add(btnClose.onClick, OnCancel);
        for (int i = 0; i < toggleList.Count; i++)
        {
            EventDelegate.Add(toggleList[i].onChange, OnToggleChanged);
        }
    }

    private void OnPanelOpenStart(object param)
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        SelectSoulResonanceMgr selectMgr = gameMgr.SelectSoulResonanceMgr;
        // Seeds the selection from the open parameter. A null or non-list parameter leaves the
        // selection empty.
        selectMgr.BeginSelect(param as List<int>);
        _soulResonanceIds = gameMgr.SoulResonanceMgr.SoulResonanceIds;
        for (int i = 0; i < toggleList.Count; i++)
        {
            bool isShown = i < _soulResonanceIds.Count;
            toggleList[i].gameObject.SetActive(isShown);
            if (isShown)
            {
                icoList[i].UpdateSoulResonance(_soulResonanceIds[i], 0);
                // Setting value may raise onChange. OnToggleChanged ignores such changes unless
                // the panel reports IsOpened.
                toggleList[i].value = selectMgr.SoulResonanceList.Contains(_soulResonanceIds[i]);
            }
        }
    }

    private void OnToggleChanged()
    {
        // UIToggle.current is the toggle that fired, and its index picks the matching id in
        // _soulResonanceIds.
        int index = toggleList.IndexOf(UIToggle.current);
        if (_openClosePanel.IsOpened && index >= 0 && index < _soulResonanceIds.Count)
        {
            Singleton<GameManager>.Instance.SelectSoulResonanceMgr.Select(_soulResonanceIds[index], UIToggle.current.value);
        }
    }

    private void OnConfirm()
    {
        // The panel is asked to close before listeners receive the result.
        _openClosePanel.ClosePanel();
        Singleton<GameManager>.Instance.SelectSoulResonanceMgr.ConfirmSelect(true);
    }

    private void OnCancel()
    {
        _openClosePanel.ClosePanel();
        Singleton<GameManager>.Instance.SelectSoulResonanceMgr.ConfirmSelect(false);
    }
}
