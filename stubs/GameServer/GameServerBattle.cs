// Stand-in for the game server's story level results: the client reports each finished level
// (ReqLevelFinishMessage); the server keeps, per player, the stars won on each level difficulty and
// pays a won level's reward (its exp and money in the game's level difficulty table) into the
// player's record, which reaches the client as ResPlayerAttributeChangeMessage.
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;

public partial class GameServerState
{
    private Dictionary<long, Dictionary<int, List<int>>> _levelStars = new Dictionary<long, Dictionary<int, List<int>>>(); // player id -> level difficulty id -> stars
    private Dictionary<int, JObject> _levelDifficulties;

    /// <summary>Records a won level's stars (added to those won before); returns the level difficulty's row of the game's table, or null.</summary>
    public JObject RecordLevelWon(long playerId, int levelDifficultId, List<int> stars)
    {
        lock (_lock)
        {
            Dictionary<int, List<int>> levels;
            if (!_levelStars.TryGetValue(playerId, out levels))
            {
                levels = new Dictionary<int, List<int>>();
                _levelStars[playerId] = levels;
            }
            List<int> won;
            if (!levels.TryGetValue(levelDifficultId, out won))
            {
                won = new List<int>();
                levels[levelDifficultId] = won;
            }
            foreach (int star in stars)
            {
                if (!won.Contains(star))
                {
                    won.Add(star);
                }
            }
            if (_levelDifficulties == null)
            {
                _levelDifficulties = new Dictionary<int, JObject>();
                foreach (JObject row in JObject.Parse(Resources.Load<TextAsset>("ConfigObj").text)["levelDifficultyConfig"]["_configList"])
                {
                    _levelDifficulties[(int)row["_id"]] = row;
                }
            }
            JObject config;
            _levelDifficulties.TryGetValue(levelDifficultId, out config);
            return config;
        }
    }

    /// <summary>The stars a player has won on a level difficulty, null when he never won it.</summary>
    public List<int> GetLevelStars(long playerId, int levelDifficultId)
    {
        lock (_lock)
        {
            Dictionary<int, List<int>> levels;
            List<int> stars;
            if (_levelStars.TryGetValue(playerId, out levels) && levels.TryGetValue(levelDifficultId, out stars))
            {
                return new List<int>(stars);
            }
            return null;
        }
    }
}

public partial class GameServerConnection
{
    private bool HandleBattle(Message message)
    {
        ReqLevelFinishMessage finish = message as ReqLevelFinishMessage;
        if (finish == null)
        {
            return false;
        }
        if (finish.IsSuccess == 0)
        {
            return true; // a lost level changes nothing
        }
        JObject config = _state.RecordLevelWon(_player.playerId, finish.LevelDifficultId, finish.GetEvaluateStars());
        if (config != null)
        {
            ChangeAttribute(PlayerAttributeType.Exp, _player.exp + (int)config["_exp"]);
            ChangeAttribute(PlayerAttributeType.Gold, _player.gold + (int)config["_money"]);
        }
        SendDeathPower(); // the stars won pay for death power
        return true;
    }
}
