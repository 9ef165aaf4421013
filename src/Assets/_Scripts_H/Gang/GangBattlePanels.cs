/*
 * Shows the applicants of either the player's own gang or the opposing gang in a recycled
 * UIWrapContent list. Opening the panel with a bool picks the side. UpdateApplyInfo then sizes the
 * wrap list, which calls OnUpdateItem for each visible row. _applyList maps wrap indices to row
 * components; OnInitItemList builds it and OnAddItem extends it. Changes to fight times refresh
 * the list only while the panel is open. All subscriptions made in Awake are removed in OnDestroy.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class GangBattleApplyedInfoPanel : MonoBehaviour
{
    public UIWrapContent wrapApply = null;
    public GangBattleApplyedItem curReward = null;
    public UILabel labelDescription = null;
    /// <summary>
    /// Awake expects exactly three entries; entry i is the crown for row i once the battle is
    /// finished.
    /// </summary>
    public string[] crownSpriteList = null;

    private OpenClosePanel _openClosePanel = null;
    private bool _isSelf = false;  //是否是玩家本人
    /// <summary>
    /// Indexed by wrapIndex, in the same order as wrapApply.ItemList.
    /// </summary>
    private List<GangBattleApplyedItem> _applyList = new List<GangBattleApplyedItem>();

    private void Awake()
    {
        if (null == wrapApply || null == curReward || crownSpriteList.Length != 3 || null == labelDescription)
        {
            if (Global.DEBUG) Debug.LogError("GangBattleApplyedInfoPanel component not bind!");
        }

        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnOpenStart;
        wrapApply.onInitializeItem += OnUpdateItem;
        wrapApply.OnInitItemList += OnInitItemList;
        wrapApply.OnAddItemEvent += OnAddItem;
        // This manager event outlives the panel, so OnDestroy removes it; it checks for a missing
        // GameManager first because that can happen during shutdown.
        GameManager.Instance.GangBattleMgr.ApplyedFightTimesChangedEvent += OnApplyedFightTimesChanged;
    }

    private void OnDestroy()
    {
        if (null != _openClosePanel)
        {
            _openClosePanel.OnOpenStartEvent -= OnOpenStart;
        }
        if (null != wrapApply)
        {
            wrapApply.onInitializeItem -= OnUpdateItem;
            wrapApply.OnInitItemList -= OnInitItemList;
            wrapApply.OnAddItemEvent -= OnAddItem;
        }
        GameManager gameManager = GameManager.Instance;
        if (null != gameManager)
        {
            gameManager.GangBattleMgr.ApplyedFightTimesChangedEvent -= OnApplyedFightTimesChanged;
        }
    }

    /// <summary>
    /// 传入true表示是玩家自己的，否则是对方公会玩家
    /// </summary>
    /// <param name="param"></param>
    private void OnOpenStart(object param)
    {
        // The param must be a boxed bool; null or any other type makes this cast throw.
        _isSelf = (bool)param;
        UpdateApplyInfo();
        UpdateDescription();
    }

    private void OnApplyedFightTimesChanged()
    {
        // Changes while the panel is closed are ignored; the next OnOpenStart reloads everything
        // anyway.
        if (!_openClosePanel.IsOpened)
        {
            return;
        }
        UpdateApplyInfo();
    }

    /// <summary>
    /// 更新报名阶段描述
    /// </summary>
    private void UpdateDescription()
    {
        string desStr = string.Empty;
        // Any period not listed leaves the description empty.
        switch (GameManager.Instance.GangBattleMgr.BattlePeriod)
        {
            case GangBattleMgr.Period.Apply:
                desStr = LanUtil.GetLanStr(4545);
                break;
            case GangBattleMgr.Period.Prepare:
                desStr = LanUtil.GetLanStr(4546);
                break;
            case GangBattleMgr.Period.Fight:
                desStr = LanUtil.GetLanStr(4547);
                break;
            case GangBattleMgr.Period.Finish:
                desStr = LanUtil.GetLanStr(4548);
                break;

            default:
                break;
        }
        labelDescription.text = desStr;
    }
    
    private void OnUpdateItem(GameObject go, int wrapIndex, int realIndex)
    {
        if (!_openClosePanel.IsOpened)
        {
            return;
        }
        GangBattleMgr gangBattleMgr = GameManager.Instance.GangBattleMgr;
        // realIndex is the position in the data list, and wrapIndex picks which pooled row shows
        // it.
        GangBattleFighterInfo info = _isSelf ? gangBattleMgr.ApplyedInfos[realIndex] : gangBattleMgr.OppoApplyedInfos[realIndex];
        string crownSpriteName = null;

        // Crowns appear only in the Finish period; rows 0 to 2 take crownSpriteList[0..2], and row
        // 3 and later get null, which hides the crown.
        if (gangBattleMgr.BattlePeriod == GangBattleMgr.Period.Finish)
        {
            crownSpriteName = realIndex < crownSpriteList.Length ? crownSpriteList[realIndex] : null;
        }

        string serverName = _isSelf? gangBattleMgr.SelfGangBaseInfo.ServerName : gangBattleMgr.OpponentGangBaseInfo.serverName;
        string gangName = _isSelf ? gangBattleMgr.SelfGangBaseInfo.GangName : gangBattleMgr.OpponentGangBaseInfo.gangName;
        int gangLevel = _isSelf ? gangBattleMgr.SelfGangBaseInfo.GangLevel : gangBattleMgr.OpponentGangBaseInfo.gangLevel;
        _applyList[wrapIndex].SetApplyInfo(info, serverName, gangName, gangLevel, crownSpriteName);
    }

    /// <summary>
    /// 页面完全初始化所有list item完成后回调，此时列表中已有所有item
    /// </summary>
    private void OnInitItemList()
    {
        // The list is cleared first so a repeated init does not add duplicate rows.
        _applyList.Clear();

        List<Transform> list = wrapApply.ItemList;
        for (int i = 0; i < list.Count; i++)
        {
            Transform item = list[i];
            GangBattleApplyedItem battleReward = item.GetComponent<GangBattleApplyedItem>();
            _applyList.Add(battleReward);
        }
    }

    /// <summary>
    /// Rows the wrap list creates later are added at the end, keeping wrapIndex order.
    /// </summary>
    private void OnAddItem(Transform item)
    {
        GangBattleApplyedItem battleReward = item.GetComponent<GangBattleApplyedItem>();
        _applyList.Add(battleReward);
    }

    private void UpdateApplyInfo()
    {
        GangBattleMgr gangBattleMgr = GameManager.Instance.GangBattleMgr;
        // The count comes from whichever side _isSelf selected when the panel was opened.
        int itemCount = _isSelf ? gangBattleMgr.ApplyedInfos.Count : gangBattleMgr.OppoApplyedInfos.Count;

        // MaxIndex is the last data index; for example, 5 applicants gives 4 and 0 applicants
        // gives -1. An unchanged count forces a redraw of the existing rows.
        if (wrapApply.MaxIndex == itemCount - 1)
        {
            wrapApply.ForceUpdateItemList();
        }
        else
        {
            wrapApply.MaxIndex = itemCount - 1;
        }
    }
}
