/*
 * Keeps a cached list of players pushed by the server, each paired with one of their characters,
 * and raises OtherPlayerInfoChangedEvent whenever a push rebuilds that list. The constructor hooks
 * ResPlayerSync to the protocol's sync response, and Destroy unhooks it. Callers use
 * GetOtherPlayerInfos, which answers from the cache while the refresh interval has not passed and
 * otherwise sends a request whose reply replaces the list. OnStart empties the cache on a fresh
 * start but keeps it across a reconnect login.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// 游戏中主界面相关管理处理
public class MainSceneMgr : GameSystem {
    // 云端推送其他玩家
    public struct SyncPlayer{
        public PlayerSyncInfo player;
        public CharacterSyncInfo character;
    }
    public MainSceneMgr() {
        Protocol protocol = Singleton<UnityNetWork>.Instance.Protocol;
        protocol.OnResPlayerSyncMessage += this.ResPlayerSync;
    }

    public override void Destroy() {
        if (Singleton<UnityNetWork>.Instance != null) {
            Singleton<UnityNetWork>.Instance.Protocol.OnResPlayerSyncMessage -= this.ResPlayerSync;
		}
    }

    /// <summary>
    /// Raised after every processed sync response, even when the rebuilt list is empty.
    /// </summary>
    public event Callback OtherPlayerInfoChangedEvent;

    public override void OnLogin(bool isInit) {
        if (!isInit) {
            return;
        }
    }

    public override void OnStart(bool isInit) {
        if (!isInit || Singleton<GameManager>.Instance.IsReconnectLogin) {
            return;
        }
        // 初始化云端数据
        this._otherPlayerList.Clear();
        this._lastSyncPlayerTime = 0f;
    }

    public List<SyncPlayer> OtherPlayerList{
        get {
            return this._otherPlayerList;
        }
    }

    #region 云端服务器相关
    // 根据ID查找玩家数据
    public PlayerSyncInfo GetOtherPlayerInfoById(long id){
        // Linear scan that returns the first entry whose PlayerId matches, or null when none does.
        for(int i=0;i<this._otherPlayerList.Count;i++)
        {
            var otherPlayer = this._otherPlayerList[i];
            if(otherPlayer.player.PlayerId == id)
            {
                return otherPlayer.player;
            }
        }
        if(Global.DEBUG)
        {
            Debug.LogWarning(string.Format("can't find PlayerSyncInfo:{0}", id));
        }
        return null;
    }

    // 拉取其他玩家信息。注意CD限制
    public bool  GetOtherPlayerInfos(){
        int cd =   Singleton<ConfigManager>.Instance.GlobalSetting.GetConfigById(1).RefreshPlayerInterval;
        // With an interval of 30 and a last sync at 100, a call at 120 returns true and sends
        // nothing. An empty cache always triggers a request. False means the new data arrives
        // later through OtherPlayerInfoChangedEvent.
        if((Time.unscaledTime - _lastSyncPlayerTime) < cd && this._otherPlayerList.Count > 0)
        {
            // 限制CD内进行友军同步
            return true;
        }
        ReqPlayerSync();
        return false;
    }

    
    // 请求其他玩家信息
    private void ReqPlayerSync(){
        ReqPlayerSyncMessage req = new ReqPlayerSyncMessage();
        Singleton<UnityNetWork>.Instance.SendMessage(req,false);
    }

    /// <summary>
    /// Sort comparer that puts higher Fighting first.
    /// </summary>
    private static int SortCharacter(CharacterSyncInfo left, CharacterSyncInfo right){
        if (left.Fighting == right.Fighting) {
            return 0;
        }
        return left.Fighting > right.Fighting ? -1 : 1;
    }

    // 获得服务器推送其他玩家信息
    private void ResPlayerSync(Message msg){
        ResPlayerSyncMessage req = msg as ResPlayerSyncMessage;
        List<PlayerSyncInfo> playerList = req.GetPlayerSyncInfo();
        // Each reply replaces the whole list, so players missing from the latest push drop out.
        _otherPlayerList.Clear();
        for(int i=0;i<playerList.Count;i++)
        {
            var player = playerList[i];
            var characterList = player.GetCharacterSyncInfo();
            // A player with no characters is left out, because every entry needs one character.
            if(characterList.Count == 0)
            {
                if(Global.DEBUG)
                {
                    Debug.LogWarningFormat("playerSyncInfo playerId:{0} characterList is empty playerName:{1}", player.PlayerId, player.PlayerName);
                }
                continue;
            }
            // 排序按照战力从高到低
            characterList.Sort(SortCharacter);
            var sync = new SyncPlayer();
            sync.player = player;
            // 随机一个属于OtherPlayer绑定的卡牌
            var index = UnityEngine.Random.Range(0,characterList.Count);
            var ch = characterList[index];
            sync.character = ch;
            _otherPlayerList.Add(sync);
        }
        // The cooldown counts from the last received reply, not from the last request.
        _lastSyncPlayerTime = Time.unscaledTime;
        if (this.OtherPlayerInfoChangedEvent != null)
        {
            this.OtherPlayerInfoChangedEvent();
        }
    }
#endregion

    // 其他服务器玩家
    private List<SyncPlayer> _otherPlayerList = new List<SyncPlayer>();
    // 上一次刷新其他玩家的时间
    private float _lastSyncPlayerTime = 0f;
}
