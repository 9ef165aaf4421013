// Stand-in for the game server's player settings: the music and sound volumes (ten-thousandths), the
// notification switch (0: on) and the control mode that the client saves (ReqPlayerSettingMessage, Changed)
// are kept under the player and given back when the client asks at game start (Init), as ResPlayerSettingMessage.
// A player's suggestions to the GM (ReqPlayerSuggestToGMMessage) are kept for the operators to read (GameServer.SuggestionsOf)
// and answer (GameServer.AnswerSuggestion: ResGmSuggestToPlayerMessage to the player online).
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
        ReqPlayerSuggestToGMMessage suggestion = message as ReqPlayerSuggestToGMMessage;
        if (suggestion != null)
        {
            _state.Suggest(_player, suggestion.SuggestMsg);
            System.Console.WriteLine("[GameServer] {0} suggests to the GM: {1}", _player.name, suggestion.SuggestMsg);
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

public partial class GameServer
{
    /// <summary>What the operators read: the player's suggestions to the GM, in order.</summary>
    public List<string> SuggestionsOf(int serverId, string playerName)
    {
        return _state.SuggestionsOf(_state.FindPlayer(serverId, playerName));
    }

    /// <summary>The operators answer the player's suggestion: he hears it when online (his settings screen shows it).</summary>
    public void AnswerSuggestion(int serverId, string playerName, string answer)
    {
        GameServerConnection connection = _state.FindOnline(_state.FindPlayer(serverId, playerName).playerId);
        if (connection != null)
        {
            ResGmSuggestToPlayerMessage message = new ResGmSuggestToPlayerMessage();
            message.Context = answer;
            connection.Send(message);
        }
    }
}

public partial class GameServerState
{
    private Dictionary<long, ResPlayerSettingMessage> _settings = new Dictionary<long, ResPlayerSettingMessage>();
    private Dictionary<long, List<string>> _suggestions = new Dictionary<long, List<string>>();

    public void Suggest(GameServerPlayer player, string suggestion)
    {
        lock (_lock)
        {
            List<string> suggestions;
            if (!_suggestions.TryGetValue(player.playerId, out suggestions))
            {
                suggestions = _suggestions[player.playerId] = new List<string>();
            }
            suggestions.Add(suggestion);
        }
    }

    public List<string> SuggestionsOf(GameServerPlayer player)
    {
        lock (_lock)
        {
            List<string> suggestions;
            return _suggestions.TryGetValue(player.playerId, out suggestions) ? new List<string>(suggestions) : new List<string>();
        }
    }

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
