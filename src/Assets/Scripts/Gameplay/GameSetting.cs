/*
 * Holds the player's volumes, notification toggle and control mode, and pushes each change
 * straight to the audio settings, NotificationManager or BattleConfigManager. Setters return early
 * on an unchanged value, so repeated assignments cause no side effects. Apply pushes all four
 * values after the object is built or loaded, and SetControllMode can also send the new mode to
 * the server.
 */
using DarkTonic.MasterAudio;
using Newtonsoft.Json;

public class GameSetting
{
    private float _backgroundVolume;
    private float _effectVolume;
    private bool _isShowNotification;
    private ControllMode _controllMode;

    /// <summary>
    /// Defaults used when no cache exists: full volume, notifications on, manual control.
    /// </summary>
    public GameSetting()
    {
        _backgroundVolume = 1f;
        _effectVolume = 1f;
        _isShowNotification = true;
        _controllMode = ControllMode.Manual;
    }

    public float BackgroundVolume
    {
        get { return _backgroundVolume; }
        set
        {
            if (_backgroundVolume == value)
                return;
            _backgroundVolume = value;
            PersistentAudioSettings.MusicVolume = _backgroundVolume;
        }
    }

    public float EffectVolume
    {
        get { return _effectVolume; }
        set
        {
            if (_effectVolume == value)
                return;
            _effectVolume = value;
            PersistentAudioSettings.MixerVolume = _effectVolume;
        }
    }

    public bool IsShowNotification
    {
        get { return _isShowNotification; }
        set
        {
            if (_isShowNotification == value)
                return;
            _isShowNotification = value;
            Singleton<NotificationManager>.Instance.IsShowNotification = _isShowNotification;
        }
    }

    /// <summary>
    /// The attribute lets Json.NET read and write this property despite its private setter, so a
    /// cached mode is restored without a server sync.
    /// </summary>
    [JsonProperty]
    public ControllMode ControllMode
    {
        get { return _controllMode; }
        private set
        {
            _controllMode = value;
        }
    }

    public void Apply()
    {
        PersistentAudioSettings.MusicVolume = _backgroundVolume;
        PersistentAudioSettings.MixerVolume = _effectVolume;
        Singleton<NotificationManager>.Instance.IsShowNotification = _isShowNotification;
        Singleton<BattleConfigManager>.Instance.ControllMode = _controllMode;
    }

    /// <summary>
    /// Pass needSync as false when the mode came from the server, so the change is not sent back to
    /// it.
    /// </summary>
    public void SetControllMode(ControllMode controllMode, bool needSync = true)
    {
        if (_controllMode == controllMode)
            return;
        _controllMode = controllMode;
        Singleton<BattleConfigManager>.Instance.ControllMode = _controllMode;

        if (needSync)
        {
            GameSettingMgr.ReqSyncPlayerControllMode(_controllMode);
        }
    }
}
