/*
 * Select seeds the selection from the battle-prep self group, subscribes a one-shot handler and
 * opens the panel with the same ids. OnConfirmSelect unsubscribes first on both confirm and
 * cancel, so each Select call gets exactly one response. On confirm it replaces the self group's
 * list with new entries that are enabled and left at level 0.
 */
using System.Collections.Generic;

/// <summary>
/// 战斗准备时选择己方带的灵魂共鸣：打开选择界面(从己方队伍已带的共鸣开始)，确认后己方队伍带上选好的共鸣。
/// </summary>
public static class SoulResonanceSelectUtility
{
    public static void Select()
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        if (!gameMgr.SoulResonanceMgr.HasUnlockedSoulResonance())
        {
            // When nothing is unlocked, the player sees tip 102051 and the panel does not open.
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(102051), null);
            return;
        }

        List<int> selfIds = new List<int>();
        List<SoulResonance> selfList = gameMgr.BattlePrepareMgr.SelfGroup.SoulResonaceList;
        for (int i = 0; i < selfList.Count; i++)
        {
            selfIds.Add(selfList[i].SkillId);
        }
        gameMgr.SelectSoulResonanceMgr.BeginSelect(selfIds);
        gameMgr.SelectSoulResonanceMgr.ConfirmSelectEvent += OnConfirmSelect;
        // The panel calls BeginSelect again with these ids, giving the same starting selection.
        Singleton<UIManager>.Instance.OpenPanel(PanelType.SoulResonanceSelectPanel, false, selfIds, null);
    }

    private static void OnConfirmSelect(bool isConfirm)
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        gameMgr.SelectSoulResonanceMgr.ConfirmSelectEvent -= OnConfirmSelect;
        if (!isConfirm)
        {
            return;
        }

        List<SoulResonance> list = new List<SoulResonance>();
        List<int> ids = gameMgr.SelectSoulResonanceMgr.SoulResonanceList;
        for (int i = 0; i < ids.Count; i++)
        {
            SoulResonance soulResonance = new SoulResonance();
            soulResonance.SkillId = ids[i];
            // Level is left at its default of 0 here.
            soulResonance.IsEnable = 1;
            list.Add(soulResonance);
        }
        gameMgr.BattlePrepareMgr.SetSelfSoulResonanceList(list);
    }
}
