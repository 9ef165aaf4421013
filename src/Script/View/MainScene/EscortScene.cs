/*
 * Shows escort cargo actors while the escort panel is open, keeping one spawned actor per player
 * in the escort manager's list. UI manager panel events drive a full rebuild when the panel opens
 * and a teardown when it closes. Escort manager events add or remove single actors, and its tick
 * moves each spawned item. Two parallel lists hold the spawned transforms and their EscorItem
 * components at matching indices, and every spawn and despawn path updates both together. Start
 * subscribes to all these events, and OnDestroy removes them after checking each singleton for
 * null.
 */
using UnityEngine;
using System.Collections.Generic;

public class EscortScene : MonoBehaviour
{
    /// <summary>
    /// Start points per road line, indexed by what GetRoadLine returns for a player's list index,
    /// so it needs an entry for every road line that can come back.
    /// </summary>
    public List<ArenaScene.LocationInfo> location;
    /// <summary>
    /// World-space route length along x; an actor's start x is its road's start plus this value
    /// times the player's escort percent.
    /// </summary>
    public float totalDistance;

    private EscortPanel _escortPanel;
    /// <summary>
    /// Spawned cargo transforms, index-aligned with _escorInfoList, so any removal here must be
    /// mirrored there at the same index.
    /// </summary>
    private List<Transform> _escorList = new List<Transform>();
    private List<EscorItem> _escorInfoList = new List<EscorItem>();

    void Start()
    {
        UIManager uiMgr = Singleton<UIManager>.Instance;
        uiMgr.OnPanelStartOpenEvent += new Callback<PanelType>(OnPanelOpen);
        uiMgr.OnPanelStartCloseEvent += new Callback<PanelType>(OnPanelClose);

        GameManager gameMgr = Singleton<GameManager>.Instance;
        EscortMgr escortMgr = gameMgr.EscortMgr;
        escortMgr.TickEvent += UpdateActorPos;
        escortMgr.RefeshPlayersEvent += OnRefeshPlayers;
        escortMgr.RefeshPlayerEvent += OnRefeshPlayer;
    }

    void OnDestroy()
    {
        UIManager uiMgr = Singleton<UIManager>.Instance;
        if (uiMgr != null)
        {
            uiMgr.OnPanelStartOpenEvent -= new Callback<PanelType>(OnPanelOpen);
            uiMgr.OnPanelStartCloseEvent -= new Callback<PanelType>(OnPanelClose);
        }

        GameManager gameMgr = Singleton<GameManager>.Instance;
        if (gameMgr != null)
        {
            gameMgr.EscortMgr.TickEvent -= UpdateActorPos;
            gameMgr.EscortMgr.RefeshPlayersEvent -= OnRefeshPlayers;
            gameMgr.EscortMgr.RefeshPlayerEvent -= OnRefeshPlayer;
        }
    }

    /// <summary>
    /// The EscortPanel component is fetched and cached the first time the escort panel opens, then
    /// every actor is rebuilt from the manager's current list.
    /// </summary>
    void OnPanelOpen(PanelType panelType)
    {
        if (panelType != PanelType.EscortPanel)
            return;

        if (_escortPanel == null)
            _escortPanel = Singleton<UIManager>.Instance.GetPanel(PanelType.EscortPanel).GetComponent<EscortPanel>();

        UpdatePlayers();
    }

    void OnRefeshPlayers()
    {
        // Refreshes are dropped while the panel is closed; OnPanelOpen rebuilds from current data
        // when it opens again.
        if (!Singleton<UIManager>.Instance.IsPanelOpend(PanelType.EscortPanel))
            return;

        UpdatePlayers();
    }

    /// <summary>
    /// Handles a single-player change: Add looks the player up by index and spawns it on that road,
    /// Remove despawns by id, and any other mode does nothing.
    /// </summary>
    void OnRefeshPlayer(long playerId, EscortMgr.CargoUpdateMode mode, bool checkNear)
    {
        if (!Singleton<UIManager>.Instance.IsPanelOpend(PanelType.EscortPanel))
            return;

        if (mode == EscortMgr.CargoUpdateMode.Add)
        {
            EscortMgr escortMgr = Singleton<GameManager>.Instance.EscortMgr;
            // -1 means the player isn't in CargoDetailInfo, so nothing is spawned.
            int index = escortMgr.GetPlayerIndex(playerId);
            if (index != -1)
            {
                EscortMgr.EscortPlayer info = escortMgr.CargoDetailInfo[index];
                SpawnActor(info, index);
            }
        }
        else if (mode == EscortMgr.CargoUpdateMode.Remove)
        {
            DespawnActor(playerId);
        }
    }

    /// <summary>
    /// Requests cargo details for a clicked escort item; only the NoTeam and VitNotEnough results
    /// show a localized tip here, other results show nothing.
    /// </summary>
    void OnSelectEscor(long playerId)
    {
        EscortMgr.RobCargo result = Singleton<GameManager>.Instance.EscortMgr.ReqCragoDetail(playerId, true);
        if (result == EscortMgr.RobCargo.NoTeam)
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(101534));
        else if (result == EscortMgr.RobCargo.VitNotEnough)
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(101521));
    }

    void UpdatePlayers()
    {
        // Clearing first keeps a rebuild from stacking onto old actors; the loop index is also the
        // road index passed to SpawnActor.
        DespawnOpponentList();
        List<EscortMgr.EscortPlayer> cargoDetailInfo = Singleton<GameManager>.Instance.EscortMgr.CargoDetailInfo;
        for (int i = 0; i < cargoDetailInfo.Count; i++)
        {
            EscortMgr.EscortPlayer info = cargoDetailInfo[i];
            SpawnActor(info, i);
        }
    }

    void OnPanelClose(PanelType panelType)
    {
        if (panelType != PanelType.EscortPanel)
            return;

        DespawnOpponentList();
    }

    /// <summary>
    /// Runs on the escort manager's tick; each EscorItem advances itself.
    /// </summary>
    void UpdateActorPos()
    {
        for (int i = 0; i < _escorInfoList.Count; i++)
            _escorInfoList[i].Tick();
    }

    /// <summary>
    /// Returns early for a player already on screen or a config with id 0, so a repeated Add for
    /// the same player leaves the existing actor as it is.
    /// </summary>
    void SpawnActor(EscortMgr.EscortPlayer info, int index)
    {
        if (IsExist(info.Info.PlayerID))
        {
            if (Global.DEBUG)
                Debug.LogWarning("IsExist:" + info.Info.PlayerID + "  ignore SpawnActor");
            return;
        }

        EscortMgr escortMgr = Singleton<GameManager>.Instance.EscortMgr;
        int resourceId = escortMgr.GetActorResourceId(info.Info);
        ActorSpecialConfig.Config _spconfig = ActorSpecialConfig.GetResource(ActorSpecialConfig.ResourceType.Escor, resourceId);
        if (_spconfig.id == 0)
            return;

        // 获得出发位置
        int direct = EscortMgr.GetRoadLine(index);
        // The road line for this index selects the start point; a location entry without a
        // transform leaves the start at the origin.
        ArenaScene.LocationInfo locationInfo = location[direct];
        Vector3 srcLocation = Vector3.zero;
        if (locationInfo.location != null)
            srcLocation = locationInfo.location.position;

        float percet = escortMgr.GetEscortPercent(info.Info.PlayerID);
        Vector3 pos = srcLocation;
        // Only x is shifted by progress: start x 2, totalDistance 10 and percent 0.3 give x 5,
        // with y and z taken from the start point.
        pos.x = srcLocation.x + totalDistance * percet;

        // 生成角色
        Transform transform = Singleton<ActorResourceManager>.Instance.Spawn(_spconfig.actorPrefab, pos, true);
        // A null transform from the resource manager skips registration, so neither list gets an
        // entry.
        if (transform != null)
        {
            _escorList.Add(transform);

            // 初始化操控类型
            EscorItem escorItem = transform.GetComponent<EscorItem>();
            escorItem.SelectEvent += OnSelectEscor;
            // The item receives the road's start point and total distance, the same inputs used to
            // place it above.
            escorItem.Init(info, srcLocation, totalDistance);
            _escorInfoList.Add(escorItem);
            
            // 记录自己的镖车
            if (info.Info.PlayerID == Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.PlayerId)
            {
                // The local player's own cargo is handed to the panel to follow; DespawnActor and
                // DespawnOpponentList clear this again.
                _escortPanel.SetSelfCargoFollow(transform.transform);
            }

            // 修改角色sorting
            Renderer renderer = transform.GetComponentInChildren<Renderer>();
            if (renderer != null)
            {
                // Cargo is drawn on the enemy camp's sorting layer, and each spawn takes a fresh
                // order from the level manager.
                renderer.sortingLayerName = LevelManager.GetSortingLayerByCamp(Camp.Enemy);
                renderer.sortingOrder = Singleton<LevelManager>.Instance.AdvanceSortingOrder(Camp.Enemy);
            }
        }
    }

    /// <summary>
    /// Finds the first item with this id, unhooks its select handler, returns its transform and
    /// removes both list entries at that index. The break stops the loop right after the removal
    /// shifts the indices.
    /// </summary>
    void DespawnActor(long playerId)
    {
        for (int i = 0; i < _escorList.Count; i++)
        {
            EscorItem escorItem = _escorInfoList[i];
            if (escorItem.PlayerId == playerId)
            {
                escorItem.SelectEvent -= OnSelectEscor;
                Singleton<ActorResourceManager>.Instance.Despawn(_escorList[i]);
                _escorList.RemoveAt(i);
                _escorInfoList.RemoveAt(i);

                if (playerId == Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.PlayerId)
                {
                    _escortPanel.SetSelfCargoFollow(null);
                }
                break;
            }
        }
    }

    // 清除镖车
    void DespawnOpponentList()
    {
        // Unhooks and despawns every actor, then clears the panel's follow target and empties both
        // lists after the loop.
        for (int i = 0; i < _escorList.Count; i++)
        {
            Transform trans = _escorList[i];
            _escorInfoList[i].SelectEvent -= OnSelectEscor;
            
            Singleton<ActorResourceManager>.Instance.Despawn(trans);
        }
        _escortPanel.SetSelfCargoFollow(null);
        _escorList.Clear();
        _escorInfoList.Clear();
    }

    /// <summary>
    /// Linear search by player id over the spawned items, used by SpawnActor to keep one actor per
    /// player.
    /// </summary>
    bool IsExist(long playerId)
    {
        for(int i = 0; i < _escorInfoList.Count; i++)
        {
            EscorItem item = _escorInfoList[i];
            if (item.PlayerId == playerId)
                return true;
        }
        return false;
    }
}
