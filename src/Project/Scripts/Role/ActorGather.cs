/*
 * Assembles a character from an ActorAssemblyInfo: Spawn takes the prefab from
 * ActorResourceManager and sets sorting, binder, FSMs and controller mode by whether the camp is
 * Player, then adds an optional knife follower with its effect and a soul-press effect. Despawn
 * undoes this in order: soul-press effect, knife, then the player pooled and state cleared. The
 * stored _info is read by the knife and soul-press methods, so Spawn must run before them. A knife
 * show skin id packs two parts: the value divided by 10000 picks the skin config, and the
 * remainder times 100 gives the stage id.
 */
using UnityEngine;

/// <summary>
/// 角色组装
/// </summary>
public class ActorGather
{
    /// <summary>
    /// Set by Spawn and SpawanKnife and reset by Clear, so they are null before a spawn and after
    /// Despawn.
    /// </summary>
    private ActorBasicStateLite _player;
    private ActorFollow _knife;
    private ActorAssemblyInfo _info;

    public ActorAssemblyInfo Info
    {
        get { return _info; }
    }

    public ActorBasicStateLite Player
    {
        get { return _player; }
    }

    public ActorFollow Knife
    {
        get { return _knife; }
    }

    private void Clear()
    {
        _player = null;
        _knife = null;
        _info.Clear();

        knife = null;
        knifeEffect = null;
    }

    /// <summary>
    /// 角色加载
    /// </summary>
    public Transform Spawn(ActorAssemblyInfo info, bool isBattleSence = false, int sortIndex = 0)
    {
        _info = info;
        // The prefab name comes from both CharId and Stage.
        var mode = MainSceneActorUtil.GetSafePrefabName(_info.CharId, _info.Stage);

        var re = Singleton<ActorResourceManager>.Instance;
        var obj = re.SpawnEx(mode, _info.ActorPos);

        if (obj == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("actor:id {0},{1} stage ", _info.CharId, _info.Stage));
            }
            // On a failed spawn only _info has been replaced; no player, knife or effect is
            // created.
            return null;
        }

        _player = obj.GetComponent<ActorBasicStateLite>();
        if (_player != null)
        {
            _player.InitRendererSortingLayer(info.Camp);
        }
        else if (Global.DEBUG)
        {
            Debug.LogError(string.Format("actor:{0} not bind ActorBasicStateLite", mode));
        }


        // This flag picks the binder branch, which FSMs run and the controller mode.
        var local = _info.Camp == Camp.Player;

        //角色绑定脚本
        var bind = obj.GetComponentInChildren<PlayerBinder>();
        if (bind == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("{0} PlayerBinder not bind!", mode));
            }
        }
        else if (local)
        {
            //主角色id为0，服务器不显示
            bind.SetCharacter(_info.Camp, _info.SortOrder);
        }
        else
        {
            if (isBattleSence)
            {
                // In battle the binder gets the caller's sortIndex instead of the Camp and
                // SortOrder pair.
                bind.SetCharacterEx(sortIndex, _info.PlayerId, _info.CharacterSyncInfo);
            }
            else
            {
                bind.SetCharacter(_info.Camp, _info.SortOrder, _info.PlayerId, _info.CharacterSyncInfo);
            }
        }

        //加载匕首皮肤
        if (_info.KnifeSkinId != 0)
        {
            // A skin id of zero means no knife, so _knife stays null.
            SpawanKnife(_info.KnifeSkinId);
        }

        InitCharacterFsm(obj.gameObject, local);

        var controller = obj.GetComponent<ActorController>();
        if (local)
        {
            // Only the local player takes gesture input and is registered with LevelManager as the
            // controller.
            controller.ControllMode = ControllMode.Gesture;

            Singleton<LevelManager>.Instance.PlayerController = controller;
        }
        else
        {
            controller.ControllMode = ControllMode.Manual;
        }

        var attack = obj.GetComponent<ActorAttachPoint>();
        attack.FixPosition(_info.ActorPos);

        //添加灵魂压制皮肤
        AddSoulPressEffect();

        return obj;
    }

    public void Despawn()
    {
        var re = Singleton<ActorResourceManager>.Instance;
        if (_player != null)
        {
            RemoveSoulPressEffect();
            RemoveKnife();
            // The knife and effect go first, since both are attached to the player being pooled.
            re.DespawnEx(_player.CachedTransform, 1);
        }
        Clear();
    }

    /// <summary>
    /// 灵魂压制
    /// </summary>
    public void AddSoulPressEffect(int stage = 0)
    {
        // The current effect is removed first so that a stage change replaces it rather than
        // stacking; passing 0 keeps the stored stage.
        RemoveSoulPressEffect();
        if (stage != 0)
        {
            _info.SoulPressStage = stage;
        }
        var skinId = SoulPressMgr.GetSkinId(_info.SoulPressStage);
        if (skinId > 0)
        {
            // The effect is drawn one sorting order above the player, on the player's layer.
            _player.UpdateActorEffect(skinId, ActorEffectUpdateMode.Add, _player.SortingOrder + 1, _player.SortingLayerName);
        }
    }

    /// <summary>
    /// 获取匕首预制体名
    /// </summary>
    public static string GetKnifePrefab(int knifeShowSkinId)
    {
        // Example: 1230005 / 10000 = 123 selects skin config 123; anything below 10000 gives 0 and
        // an empty name.
        int id = knifeShowSkinId / 10000;
        if (id == 0)
        {
            return string.Empty;
        }
        var skin = KnifeMgr.GetKnifeSkinConfig(id);

        int rid = skin.ResourceId;
        var res = ActorSpecialConfig.GetResource(ActorSpecialConfig.ResourceType.Knife, rid);

        return res.actorPrefab;
    }

    /// <summary>
    /// 获取display的stage
    /// </summary>
    public static int GetKnifeStageId(int knifeShowSkinId)
    {
        // Evaluated as (id % 10000) * 100, so 1230005 gives 5 * 100 = 500.
        return knifeShowSkinId % 10000 * 100;
    }

    Transform knife = null;
    Transform knifeEffect;
    public void SpawanKnife(int knifeShowSkinId)
    {
        string prefabName = GetKnifePrefab(knifeShowSkinId);
        if (string.IsNullOrEmpty(prefabName))
        {
            return;
        }

        // The attach point is the anchor the follower uses to track the player.
        var point = _player.transform.GetComponent<ActorAttachPoint>();
        if (point == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("actor prefabs must bind actorattackpoint!");
            }
            return;
        }

        var re = Singleton<ActorResourceManager>.Instance;
        knife = re.SpawnEx(prefabName, _info.ActorPos);

        var csr = knife.GetComponent<ActorFollow>();
        // The knife follows the player through its attach point and is set up as a non-preview
        // knife.
        _knife = csr;

        csr.SetActor(_player, point);
        csr.KnifeId = knifeShowSkinId;
        csr.IsPreview = false;
        csr.type = ActorFollowType.Knife;
        csr.ResetSpriteRender();


        //加载特效
        var effectMl = Singleton<ActorAttachEffectConfig>.Instance;

        int sid = GetKnifeStageId(knifeShowSkinId);
        // The effect config is looked up from the Texture of the knife config for the derived
        // stage id.
        var con = effectMl.GetConfig(KnifeMgr.GetknifeConfig(sid).Texture);

        knifeEffect = Singleton<EffectManager>.Instance.PlayEffect(con.fxPrefab, csr.knifepos.position, csr.knifepos.rotation, csr.knifepos);
        // The effect is parented to knifepos and zeroed locally so it sits exactly on that point.
        knifeEffect.localPosition = Vector3.zero;
    }

    /// <summary>
    /// 移除匕首
    /// </summary>
    public void RemoveKnife()
    {
        var re = Singleton<ActorResourceManager>.Instance;

        // The knife is released only when both the knife and its effect exist.
        if (knifeEffect == null || knife == null)
        {
            return;
        }
        Singleton<EffectManager>.Instance.StopEffect(knifeEffect);

        re.DespawnEx(knife, 1);
        knife = null;
        knifeEffect = null;
    }

    /// <summary>
    /// 删除缓存特效
    /// </summary>
    public void RemoveSoulPressEffect()
    {
        // Stage 0 or a stage with no skin id leaves nothing to remove.
        var skinId = SoulPressMgr.GetSkinId(_info.SoulPressStage);
        if (skinId == 0)
        {
            return;
        }
        _player.UpdateActorEffect(skinId, ActorEffectUpdateMode.Remove, 0, "EffectFront");
    }

    #region PlayerCommandFSM

    void InitCharacterFsm(GameObject owner, bool isMainPlayer)
    {
        PlayMakerFSM fsm;

        fsm = ActionUtils.GetGameObjectFsm(owner, "PlayerCommandFSM");
        if (fsm != null)
        {
            // The command and control FSMs run only for the main player; remote actors run the
            // behaviour-simulation FSM instead.
            fsm.enabled = isMainPlayer;
        }

        fsm = ActionUtils.GetGameObjectFsm(owner, "PlayerControllFsm");
        if (fsm != null)
        {
            fsm.enabled = isMainPlayer;
        }

        fsm = ActionUtils.GetGameObjectFsm(owner, "PlayerBehaviorSimulateFSM");
        if (fsm != null)
        {
            fsm.enabled = !isMainPlayer;
        }
    }
    #endregion

    /// <summary>
    /// 获取对应stage上灵魂图片的id
    /// </summary>
    public static int GetSkinId(int stage)
    {
        // Stage 0 means no soul image and returns 0 without any config lookup.
        if (stage == 0)
        {
            return 0;
        }
        // The soul-press id for this stage is found with a second argument of 0, and its config's
        // Texture is returned as the skin id.
        int soulId = SoulPressMgr.GetSoulPressId(stage, 0);
        var config = SoulPressMgr.GetSoulSuppressConfig(soulId);
        return config.Texture;
    }
}
