/*
 * Holds the working selection while the select panel is open. BeginSelect starts a fresh list and
 * feeds the initial ids through Select, so duplicate and locked ids are dropped. ConfirmSelect
 * only raises the event, and listeners read SoulResonanceList afterwards. The list object is
 * replaced on BeginSelect and on logout, so a reference taken earlier stops tracking the current
 * selection.
 */
using System.Collections.Generic;

/// <summary>
/// 选择要带进战斗的灵魂共鸣：选择界面打开时从打开它的玩法已带的共鸣开始(BeginSelect)，
/// 只能选玩家已解锁的共鸣；确认或取消时发出 ConfirmSelectEvent(是否确认)，打开它的玩法从 SoulResonanceList 取走选好的共鸣。
/// </summary>
public class SelectSoulResonanceMgr : GameSystem
{
    public event Callback<bool> ConfirmSelectEvent;

    private List<int> _soulResonanceList = new List<int>();

    /// <summary>选中的灵魂共鸣</summary>
    public List<int> SoulResonanceList
    {
        get { return _soulResonanceList; }
    }

    public override void OnLogout()
    {
        _soulResonanceList = new List<int>();
    }

    /// <summary>选择界面打开：从已带的共鸣开始选</summary>
    public void BeginSelect(List<int> soulResonanceIds)
    {
        _soulResonanceList = new List<int>();
        for (int i = 0; soulResonanceIds != null && i < soulResonanceIds.Count; i++)
        {
            Select(soulResonanceIds[i], true);
        }
    }

    /// <summary>选上或取消一个共鸣，没有解锁的共鸣选不上</summary>
    public void Select(int soulResonanceId, bool isSelect)
    {
        if (!isSelect)
        {
            // Removing an id that is not selected changes nothing.
            _soulResonanceList.Remove(soulResonanceId);
            return;
        }
        // SoulResonanceIds rebuilds the unlocked list from config on each call. Before the system
        // opens it is empty, so nothing can be added.
        if (!_soulResonanceList.Contains(soulResonanceId) && Singleton<GameManager>.Instance.SoulResonanceMgr.SoulResonanceIds.Contains(soulResonanceId))
        {
            _soulResonanceList.Add(soulResonanceId);
        }
    }

    /// <summary>确认(isConfirm)或取消选择</summary>
    public void ConfirmSelect(bool isConfirm)
    {
        if (ConfirmSelectEvent != null)
        {
            ConfirmSelectEvent(isConfirm);
        }
    }
}
