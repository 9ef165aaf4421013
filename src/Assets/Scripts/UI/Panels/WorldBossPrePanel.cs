/*
 * Polls the world boss manager every frame to show whether the event is running, counting down or
 * not open. On challenge it resets the battle prepare state for the current fighting character
 * against the world boss monster, then opens SingleBattlePanel. Update and OnChallenge both read
 * OpenLeftTime and treat float.MaxValue as not open.
 */
using UnityEngine;

/// <summary>
/// 世界BOSS的入口(挑战菜单打开)：活动的状态(未开启、开战倒计时、已开战)；活动开启时挑战按钮以出战武将对战世界BOSS，
/// 进入战斗准备(SingleBattlePanel，BattleSystemType.WorldBoos)，在那里出战。
/// </summary>
[RequireComponent(typeof(OpenClosePanel))]
public class WorldBossPrePanel : MonoBehaviour
{
    public UILabel labelState;
    public UIButton btnChallenge;

    private OpenClosePanel _openClosePanel;

    void Awake()
    {
        _openClosePanel = GetComponent<OpenClosePanel>();
        EventDelegate.Add(btnChallenge.onClick, OnChallenge);
    }

    void Update()
    {
        WorldBossMgr worldBossMgr = Singleton<GameManager>.Instance.WorlBossMgr;
        float leftTime = worldBossMgr.OpenLeftTime;
        // The running check comes first, so it wins whatever OpenLeftTime holds.
        if (worldBossMgr.IsFightStart)
        {
            labelState.text = LanUtil.GetLanStr(801052);
        }
        else if (leftTime == float.MaxValue)
        {
            labelState.text = LanUtil.GetLanStr(4206);
        }
        else
        {
            labelState.text = string.Format(LanUtil.GetLanStr(801053), leftTime.TimeToString2());
        }
    }

    private void OnChallenge()
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        if (gameMgr.WorlBossMgr.OpenLeftTime == float.MaxValue)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(4206));
            return;
        }
        // SingleBattlePanel is opened after the reset and is handed this panel's OpenClosePanel.
        gameMgr.BattlePrepareMgr.ResetPrepareBattle(BattleSystemType.WorldBoos, gameMgr.Mission.FightingCharacter, WorldBossMgr.WORLD_BOSS_MONSTER, null);
        Singleton<UIManager>.Instance.OpenPanel(PanelType.SingleBattlePanel, false, null, _openClosePanel);
    }
}
