// Stand-in for the game server's player settings: the music and sound volumes (ten-thousandths), the
// notification switch (0: on) and the control mode that the client saves (ReqPlayerSettingMessage, Changed)
// are kept under the player and given back when the client asks at game start (Init), as ResPlayerSettingMessage.
using System.Collections.Generic;

public partial class GameServerConnection
{
    private bool HandleSettings(Message message)
    {
        ReqPlayerSettingMessage request = message as ReqPlayerSettingMessage;
        if (request != null)
        {
            if (request.Operation == (int)GameSettingMgr.OperationType.Changed)
            {
                _state.SaveSetting(_player, request);
            }
            else
            {
                Send(_state.GetSetting(_player));
            }
            return true;
        }
        ReqSyncPlayerControlModeMessage mode = message as ReqSyncPlayerControlModeMessage;
        if (mode != null)
        {
            _state.GetSetting(_player).ControllMode = mode.Type;
            return true;
        }
        return false;
    }
}

public partial class GameServerState
{
    private Dictionary<long, ResPlayerSettingMessage> _settings = new Dictionary<long, ResPlayerSettingMessage>();

    /// <summary>The player's settings; a new player's are full volumes, notifications on, manual control.</summary>
    public ResPlayerSettingMessage GetSetting(GameServerPlayer player)
    {
        lock (_lock)
        {
            ResPlayerSettingMessage setting;
            if (!_settings.TryGetValue(player.playerId, out setting))
            {
                setting = _settings[player.playerId] = new ResPlayerSettingMessage();
                setting.BackgroundVolume = 10000;
                setting.EffectVolume = 10000;
                setting.SowNotification = 0;
                setting.ControllMode = (int)ControllMode.Manual;
            }
            return setting;
        }
    }

    public void SaveSetting(GameServerPlayer player, ReqPlayerSettingMessage request)
    {
        ResPlayerSettingMessage setting = GetSetting(player);
        lock (_lock)
        {
            setting.BackgroundVolume = request.BackgroundVolume;
            setting.EffectVolume = request.EffectVolume;
            setting.SowNotification = request.ShowNotification;
            setting.ControllMode = request.ControllMode;
        }
    }
}
