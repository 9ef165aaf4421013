/*
 * Owns the single GameSetting: it loads it from a local JSON cache at Init, writes it back at
 * Save, and keeps it in step with the server. The constructor subscribes to the GM suggestion and
 * player setting responses, and Destroy removes those handlers. On first start it forces manual
 * control, unlocks the settings and share systems, and sends an Init request. The server's reply
 * then overwrites the local volumes, notification flag and mode. ChangePlayerSetting sends the
 * current values back after the player edits them.
 */
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// game setting manager to control and save the game config
/// </summary>
public class GameSettingMgr : GameSystem
{
    public enum OperationType
    {
        Init,
        Changed
    }

    private GameSetting _gameSetting;
    private string _playerSuggestContent;

    public GameSettingMgr()
    {
        Protocol prt = Singleton<UnityNetWork>.Instance.Protocol;
        prt.OnResGmSuggestToPlayerMessage += ResGmSuggestToPlayerMessage;
        prt.OnResPlayerSettingMessage += ResPlayerSetting;
    }

    public string PlayerSuggestContent
    {
        get { return _playerSuggestContent; }
        set { _playerSuggestContent = value; }
    }
    public override void Destroy()
    {
        UnityNetWork network = Singleton<UnityNetWork>.Instance;
        if (network != null)
        {
            Protocol prt = network.Protocol;
            prt.OnResGmSuggestToPlayerMessage -= ResGmSuggestToPlayerMessage;
            prt.OnResPlayerSettingMessage -= ResPlayerSetting;
        }
    }

    public override void Init()
    {
        LoadLocalGameSetting();
    }

    public override void Save()
    {
        SaveCurGameSetting();
    }

    /// <summary>
    /// Runs only on the first start. SetControllMode here syncs to the server only if the cached
    /// mode was not already Manual.
    /// </summary>
    public override void OnStart(bool isInit)
    {
        if (isInit == false)
            return;

        _gameSetting.SetControllMode(ControllMode.Manual);
        //解锁系统
        Singleton<GameManager>.Instance.SystemUnLockMgr.UpdateSystemUnlockState(SystemType.GameSetting, true);
        Singleton<GameManager>.Instance.SystemUnLockMgr.UpdateSystemUnlockState(SystemType.Share, true); // 分享同设置一样没有开启条件
        ReqPlayerSetting(OperationType.Init);
    }

    /// <summary>
    /// 手动战斗模式是否解锁
    /// </summary>
    public static bool IsManualControlModeUnlocked()
    {
        // Unlocked once the id for Normal difficulty reaches ControlModeNeedMission from global
        // config entry 1. For example, 12 against a threshold of 10 gives true.
        int lastLvId = Singleton<GameManager>.Instance.Mission.GetLastLevelDifficultId(LevelDifficulty.Normal);
        int needLvId = Singleton<ConfigManager>.Instance.GlobalSetting.GetConfigById(1).ControlModeNeedMission;
        return lastLvId >= needLvId;
    }

    private void LoadLocalGameSetting()
    {
        // Json.NET fills the object through the public setters, so a cached value that differs
        // from the default is pushed during deserialization. Apply then pushes every value anyway.
        string result = ResourceManager.LoadTextFile("Cache/GameSettingCache", ".txt", true);
        if (!string.IsNullOrEmpty(result))
        {
            _gameSetting = JsonConvert.DeserializeObject<GameSetting>(result);
        }
        // Covers both a missing or empty cache and JSON that deserializes to null.
        if (_gameSetting == null)
        {
            _gameSetting = new GameSetting();
        }
        _gameSetting.Apply();
    }

    private void SaveCurGameSetting()
    {
        if (_gameSetting != null)
        {
            string serializedString = JsonConvert.SerializeObject(_gameSetting, Formatting.None);
            ResourceManager.SaveTextFile("Cache/GameSettingCache", serializedString, ".txt");
        }
    }

    public GameSetting GameSetting
    {
        get { return _gameSetting; }
    }
    #region Network

    public static void ReqSyncPlayerControllMode(ControllMode mode)
    {
        ReqSyncPlayerControlModeMessage changeMessage = new ReqSyncPlayerControlModeMessage();
        changeMessage.Type = (int)mode;
        Singleton<UnityNetWork>.Instance.SendMessage(changeMessage, false);
    }
    /// <summary>
    /// 修改设置
    /// </summary>
    /// <param name="type">操作类型</param>
    private void ReqPlayerSetting(OperationType type, float bgVolume = 0f, float effectVolume = 0f, bool showNotification = true, ControllMode mode = ControllMode.Gesture)
    {
        ReqPlayerSettingMessage message = new ReqPlayerSettingMessage();
        message.Operation = (int)type;
        if (type == OperationType.Changed)
        {
            // Volumes travel as integers scaled by 10000, so 0.75 becomes 7500 and any finer
            // fraction is truncated.
            message.BackgroundVolume = (int)(bgVolume * 10000f);
            message.EffectVolume = (int)(effectVolume * 10000f);
            // The notification flag is inverted on the wire: 0 means shown, which matches the == 0
            // check in ResPlayerSetting.
            message.ShowNotification = showNotification ? 0 : 1;
            // Any mode whose integer value is not 0 is sent as 1.
            message.ControllMode = (int)mode == 0 ? 0 : 1;
        }
        Singleton<UnityNetWork>.Instance.SendMessage(message, false);
    }
    private void ResPlayerSetting(Message msg)
    {
        ResPlayerSettingMessage message = msg as ResPlayerSettingMessage;
        // Scaling by 0.0001 undoes the request encoding, so 7500 reads back as 0.75.
        _gameSetting.BackgroundVolume = message.BackgroundVolume * 0.0001f;
        _gameSetting.EffectVolume = message.EffectVolume * 0.0001f;
        _gameSetting.IsShowNotification = message.SowNotification == 0;

        ControllMode mode = (ControllMode)(message.ControllMode == 0 ? 0 : 1);
        // Passing false keeps the server's own mode from being sent back to it.
        _gameSetting.SetControllMode(mode, false);
    }
    #endregion

    public void ChangePlayerSetting()
    {
        ReqPlayerSetting(OperationType.Changed,
            _gameSetting.BackgroundVolume,
            _gameSetting.EffectVolume,
            _gameSetting.IsShowNotification,
            _gameSetting.ControllMode);
    }

    /// <summary>
    /// 发送给GM
    /// </summary>
    public static void ReqPlayerSuggestToGM(string content)
    {
        ReqPlayerSuggestToGMMessage changeMessage = new ReqPlayerSuggestToGMMessage();
        changeMessage.SuggestMsg = content;
        Singleton<UnityNetWork>.Instance.SendMessage(changeMessage, false);
    }
    private void ResGmSuggestToPlayerMessage(Message message)
    {
        var msg = message as ResGmSuggestToPlayerMessage;
        // The reply is only stored here; nothing else reacts to it in this method.
        PlayerSuggestContent = msg.Context;
    }
}
