/*
 * Toggles automatic battle from a switch button and mirrors its state. The button sprite and the
 * notice follow the battle config's flag and are refreshed on enable and whenever the config
 * reports a change. The button is disabled while actors are paused. Switching on requires either a
 * VIP privilege or the player level set in global setting entry 1.
 */
using UnityEngine;

public class AutoBattlePanel : MonoBehaviour
{
    public UIButton autoSwitchButton;
    public string switchOnSprite;
    public string switchOffSprite;

    public UILabel autoBattleNotice;

    void Start()
    {
        Singleton<BattleConfigManager>.Instance.AutoBattleEnabledEvent += OnAutoBattleEnabled;
        Singleton<LevelManager>.Instance.ActorPauseEvent += OnActorPaused;

        EventDelegate.Add(autoSwitchButton.onClick, OnSwitchAutoBattle);
    }

    void OnDestroy()
    {
        var battleConfigMgr = Singleton<BattleConfigManager>.Instance;
        if (battleConfigMgr != null)
        {
            battleConfigMgr.AutoBattleEnabledEvent -= OnAutoBattleEnabled;
        }

        var levelMgr = Singleton<LevelManager>.Instance;
        if (levelMgr != null)
        {
            levelMgr.ActorPauseEvent -= OnActorPaused;
        }
    }

    void OnEnable()
    {
        // Reads the current pause and flag state on every enable, rather than relying only on the
        // events.
        OnActorPaused(Singleton<LevelManager>.Instance.IsActorPaused);
        UpdateUIState();
    }

    bool IsEnableAutoFight
    {
        get
        {
            GameManager gameMgr = Singleton<GameManager>.Instance;
            PrivilegeInfo vipInfo = gameMgr.VipMgr.GetVipInfo(PrivilegeID.AutoBattle);
            bool isVipOpen = vipInfo.IsFunctionOpen();
            int autoFightLevel = Singleton<ConfigManager>.Instance.GlobalSetting.GetConfigById(1).AutoFightLevel;
            // Either the privilege is open or the player's level is at least the configured
            // threshold. With a threshold of 10, level 10 passes, while level 9 fails unless the
            // privilege is open.
            return isVipOpen || gameMgr.MainPlayer.PlayerInfo.PlayerLevel >= autoFightLevel;
        }
    }

    void OnAutoBattleEnabled(bool isEnabled)
    {
        UpdateUIState();
    }

    void UpdateUIState()
    {
        BattleConfigManager btlConfigMgr = Singleton<BattleConfigManager>.Instance;
        bool isAutoBattle = btlConfigMgr.IsAutoBattleEnabled;

        autoSwitchButton.normalSprite = isAutoBattle ? switchOnSprite : switchOffSprite;

        autoBattleNotice.gameObject.SetActive(isAutoBattle);
    }

    void OnSwitchAutoBattle()
    {
        // Without access, a tip is shown and the flag is left unchanged.
        if (!IsEnableAutoFight)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(6500), null);
            return;
        }

        BattleConfigManager btlConfigMgr = Singleton<BattleConfigManager>.Instance;
        // Only the flag is flipped here; the sprite and the notice change in UpdateUIState.
        btlConfigMgr.IsAutoBattleEnabled = !btlConfigMgr.IsAutoBattleEnabled;
    }

    void OnActorPaused(bool isPaused)
    {
        autoSwitchButton.isEnabled = !isPaused;
    }

    /// <summary>
    /// Forces auto battle on when the auto-game mode is active, without the access check in
    /// IsEnableAutoFight.
    /// </summary>
    public static void AutoGame()
    {
        if (!Singleton<AutoGameManager>.Instance.IsAutoGame)
        {
            return;
        }

        BattleConfigManager btlConfigMgr = Singleton<BattleConfigManager>.Instance;
        btlConfigMgr.IsAutoBattleEnabled = true;
    }
}
