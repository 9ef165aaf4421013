/*
 * Keeps three login records in a list, loaded from a JSON text file when the singleton awakes and
 * written back whenever the app pauses or quits. Each record sits at the index given by its
 * LogType value. If the file is missing or empty, one blank record is created per slot. Update
 * methods change records in place, so changes reach disk only on the next save.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// 游戏登陆日志缓存管理器
/// </summary>
public class GameLogCacheManager : Singleton<GameLogCacheManager>
{
    #region LoginLogCache
    public class LoginSpecLogCache
    {
        /// <summary>
        /// Values double as list indexes, and EndTag (3) is the slot count used when blank records
        /// are built.
        /// </summary>
        public enum LogType
        {
            MaxLevelPlayer = 0,      // 等级最高登陆的角色
            LastLoginPlayer = 1,     // 最后登陆的角色
            LastSelectedServer = 2,  // 最后选择的服务器
            EndTag = 3,
        }

        public string playerName;
        public int level;
        public int serverId;

        public LoginSpecLogCache()
        {
            playerName = string.Empty;
            level = 0;
            serverId = 0;
        }
    }

    private List<LoginSpecLogCache> _loginLogCacheList;
    #endregion

    #region 构造 & 析构
    protected override void Awake()
    {
        LoadLoginSpecLogCache();
        
        base.Awake();
    }

    void OnApplicationPause(bool pauseStatus)
    {
        SaveLoginSpecLogCache();
    }

    void OnApplicationQuit()
    {
        SaveLoginSpecLogCache();
    }
    #endregion

    public void LoadLoginSpecLogCache()
    {
        string content = ResourceManager.LoadTextFile("Cache/LoginLogCache", ".txt");
        if (!string.IsNullOrEmpty(content))
        {
            // Updates index slots 0 to 2 directly, so the stored list must hold at least EndTag
            // entries.
            _loginLogCacheList = JsonMapper.ToObject<List<LoginSpecLogCache>>(content);
        }
        else
        {
            _loginLogCacheList = new List<LoginSpecLogCache>();

            for (int i = 0; i < (int)LoginSpecLogCache.LogType.EndTag; ++i)
            {
                _loginLogCacheList.Add(new LoginSpecLogCache());
            }
        }
    }

    public void SaveLoginSpecLogCache()
    {
        string content = JsonMapper.ToJson(_loginLogCacheList);
        
        ResourceManager.SaveTextFile("Cache/LoginLogCache", content, ".txt");
    }


    public void UpdateMaxLevelPlayer(string playerName, int playerLevel, int serverId)
    {
        LoginSpecLogCache loginLog = _loginLogCacheList[(int)LoginSpecLogCache.LogType.MaxLevelPlayer];
        // Strict comparison keeps the earlier character on a tie: with 30 stored, a new 30 is
        // ignored but 31 replaces all three fields.
        if (loginLog.level < playerLevel)
        {
            loginLog.level = playerLevel;
            loginLog.playerName = playerName;
            loginLog.serverId = serverId;
        }
    }

    public void UpdateLastLoginPlayer(string playerName, int playerLevel, int serverId)
    {
        // Overwrites every field unconditionally, unlike the max-level slot.
        LoginSpecLogCache loginLog = _loginLogCacheList[(int)LoginSpecLogCache.LogType.LastLoginPlayer];
        loginLog.playerName = playerName;
        loginLog.level = playerLevel;
        loginLog.serverId = serverId;
    }

    public void UpdateSelectedServer(int serverId)
    {
        LoginSpecLogCache loginLog = _loginLogCacheList[(int)LoginSpecLogCache.LogType.LastSelectedServer];
        // Only the server id changes; any name and level in this slot stay as they were.
        loginLog.serverId = serverId;
    }

    public int GetPlayerMaxLevel()
    {
        // Returns 0 until a positive level has been recorded, since blank records start at level
        // 0.
        return _loginLogCacheList[(int)LoginSpecLogCache.LogType.MaxLevelPlayer].level;
    }
}
