/*
 * Manages the resource set behind one actor, keyed by a base prefab name: texture, animation and
 * sound-list assets, the sound group, and the actor's own base, missile and fx prefabs. Names come
 * from path and config lookups in the constructor; these names then feed ResourceManager for
 * loading, pre-spawning into pools grouped under the base name, despawning and unloading. Each
 * operation also recurses into the shared actors listed in the config, resolved through
 * ActorResourceManager. Load or LoadAsync must run first, because IsLoaded stays false until one
 * of them marks the instance initialized; PreSpawn calls Load itself. While an actor is loaded its
 * last-used time is float.MaxValue; UnloadResources stamps a real time, and Compare orders actors
 * by priority and then by that time.
 */
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;
using System;
using DarkTonic.MasterAudio;

using UObject = UnityEngine.Object;

/// <summary>
/// One instance per base prefab name; shared actors are other instances fetched by name from
/// ActorResourceManager, so calls spread across the dependency graph.
/// </summary>
public class ActorResource
{
    /// <summary>
    /// Serves both as the main prefab name and as the pool group that every PreSpawn, DespawnAll
    /// and GetSpawnedCount call in this class is scoped to.
    /// </summary>
    string _basePrefabName;
#region AssetNames
    /// <summary>
    /// Always set to "&lt;base&gt;-Texture", even when the path lookup finds nothing, so later
    /// loads still request it by that name.
    /// </summary>
    string _texturePrefab;
    /// <summary>
    /// "&lt;SoundGroupPrefab&gt;-Op" when a sound group is configured, otherwise empty; an empty
    /// value makes GetSoundList return null and skips sound-list loading and checks.
    /// </summary>
    string _soundListPrefab;
    /// <summary>
    /// Empty when "&lt;base&gt;-Anim" has no path, in which case GetAnimations returns null and the
    /// loaders skip it.
    /// </summary>
    string _animationPrefab;
#endregion
    /// <summary>
    /// Supplies the prefab, missile, fx and shared-actor lists, the sound group name, the unload
    /// delay and the priority.
    /// </summary>
    ResourcePathConfig.ActorResourceConfig _resourceConfig;
#region 加载
    /// <summary>
    /// Set by the first Load or LoadAsync call; afterwards those methods take their top-up branch
    /// instead of the first-time branch.
    /// </summary>
    bool _isInitialized = false;  // 是否初始化
    /// <summary>
    /// Cache for IsResourceLoaded; once true it is never recomputed.
    /// </summary>
    bool _isResourceLoaded = false;
    /// <summary>
    /// Cache for IsResourcePreloaded; UnloadResources resets it so the next LoadAsync can request
    /// textures and the sound list again.
    /// </summary>
    bool _isResourcePreloaded = false;
    /// <summary>
    /// Cache for IsPrefabsLoaded; the public setter lets callers force a recheck.
    /// </summary>
    bool _isPrefabsLoaded = false;
    /// <summary>
    /// Load and LoadAsync append one entry per call, duplicates included, so the count grows with
    /// every request.
    /// </summary>
    List<string> _referenceList;  // Actor资源引用列表
#endregion
    /// <summary>
    /// float.MaxValue while the actor is in use, a Time.unscaledTime stamp after UnloadResources;
    /// Compare reads it as its secondary key.
    /// </summary>
    float _lastUsedTime;          // 上次使用时间,主要是用于卸载资源

    bool _isShare = false;

    /// <summary>
    /// The shared Global.defaultStringBuilder is cleared before each name is built, because
    /// leftover text from an earlier Append would corrupt the next name.
    /// </summary>
    public ActorResource(string basePrefabName)
    {
        _basePrefabName = basePrefabName;

        var path = Singleton<ConfigManager>.Instance.ResourcePath.Path;
        var stringBuilder = Global.defaultStringBuilder;
        stringBuilder.Clear();

        // For a base name "Hero01" this gives "Hero01-Texture".
        _texturePrefab = stringBuilder.Append(_basePrefabName).Append("-Texture").ToString();
        var actorPath = path.FindPath(_texturePrefab);
        // A missing texture only logs a warning, and only in debug builds; construction continues.
        if (actorPath == string.Empty && Global.DEBUG)
            Debug.LogWarning(string.Format("Actor {0} not have ActorTextures!", _basePrefabName));

        _resourceConfig = path.GetActorResourceConfig(_basePrefabName);

        // For a sound group named "HeroSfx" the sound list becomes "HeroSfx-Op".
        var soundGroupPrefab = _resourceConfig.SoundGroupPrefab;
        if (soundGroupPrefab != string.Empty)
        {
            stringBuilder.Clear();
            _soundListPrefab = stringBuilder.Append(soundGroupPrefab).Append("-Op").ToString();
        }
        else
        {
            _soundListPrefab = string.Empty;
        }

        stringBuilder.Clear();
        var animPrefab = stringBuilder.Append(_basePrefabName).Append("-Anim").ToString();
        actorPath = path.FindPath(animPrefab);
        // The animation name is kept only when the path lookup finds it, unlike the texture name.
        _animationPrefab = actorPath != string.Empty ? animPrefab : string.Empty;

        _referenceList = new List<string>();

        // Substring test: "Boss_Share01" counts as shared; UnloadResources uses this to honour its
        // unLoadShare switch.
        _isShare = _basePrefabName.Contains("_Share");
    }

    public bool IsShare
	{
		get
		{
            return _isShare;
		}
	}

    public string BasePrefabName
    {
        get
        {
            return _basePrefabName;
        }
    }

	/// <summary>
	/// Read from the config; nothing in this class uses it.
	/// </summary>
	public float UnloadDelay
	{
		get
		{
            return _resourceConfig.UnloadDelay;
		}
	}

	/// <summary>
	/// Primary sort key in Compare, compared by its integer value.
	/// </summary>
	public PrefabPriority PrefabPriority
	{
		get
		{
            return _resourceConfig.prefabPriority;
		}
	}

    /// <summary>
    /// Secondary sort key in Compare; float.MaxValue while loaded.
    /// </summary>
    public float LastUsedTime
    {
        get
        {
            return _lastUsedTime;
        }
    }

	/// <summary>
	/// Each entry names another actor and carries isOnlyResource, which decides whether that
	/// actor's prefabs and pre-spawn are pulled in or only its resources.
	/// </summary>
	public List<ActorSharedResource> SharedResourceList
	{
		get
		{
        return _resourceConfig.SharedResourceList;
		}
	}

#region 资源获取

    /// <summary>
    /// Returns null when no animation prefab exists; otherwise fetches it through
    /// ResourceManager.LoadPrefab, passing isFromCache through.
    /// </summary>
    public ActorAnimations GetAnimations(bool isFromCache = false)
    {
        if (string.IsNullOrEmpty(_animationPrefab))
			return null;

        var resourceManager = Singleton<ResourceManager>.Instance;
        var actorAnimations = resourceManager.LoadPrefab<ActorAnimations>(_animationPrefab, isFromCache);

        return actorAnimations;
    }

    /// <summary>
    /// The flag is forwarded in the same argument position that the other getters use for
    /// isFromCache; UnloadResources passes true.
    /// </summary>
    public ActorTextures GetTextureList(bool isUnload = false)
    {
        if (string.IsNullOrEmpty(_texturePrefab))
            return null;

        var resourceManager = Singleton<ResourceManager>.Instance;

        var actorTextures = resourceManager.LoadPrefab<ActorTextures>(_texturePrefab, isUnload);

        return actorTextures;
    }

    /// <summary>
    /// Returns null when no sound group was configured, since _soundListPrefab is then empty.
    /// </summary>
    public ActorSoundList GetSoundList(bool isFromCache = false)
    {
        if (string.IsNullOrEmpty(_soundListPrefab))
            return null;
        return Singleton<ResourceManager>.Instance.LoadPrefab<ActorSoundList>(_soundListPrefab, isFromCache);
    }
#endregion


#region 资源生成回收

    /// <summary>
    /// Covers only missiles and fx, not the base prefab: each name ActorResourceManager does not
    /// report as prespawned first gets one pooled instance under this actor's group, then every
    /// instance of it in that group is despawned.
    /// </summary>
    public void DespawnFxInstance()
    {
        var resourceManager = Singleton<ResourceManager>.Instance;
        var missileList = _resourceConfig.MissileList;
        var actorResourceManager = Singleton<ActorResourceManager>.Instance;

        for (int i = 0; i < missileList.Count; ++i)
        {
            var prefabName = missileList[i];
            if (!actorResourceManager.IsPrespawned(prefabName))
            {
                resourceManager.PreSpawn(_basePrefabName, prefabName, 1);
            }

            resourceManager.DespawnAll(_basePrefabName, prefabName);
        }

        var fxList = _resourceConfig.FxList;
        for (int i = 0; i < fxList.Count; ++i)
        {
            var prefabName = fxList[i];				// Fx特效
            if (!actorResourceManager.IsPrespawned(prefabName))
            {
                resourceManager.PreSpawn(_basePrefabName, prefabName, 1);
            }

            resourceManager.DespawnAll(_basePrefabName, prefabName);
        }
    }

    /// <summary>
    /// 回收本Actor所有实例.
    /// </summary>
    public void DespawnAllInstance()
    {
        // Unlike DespawnFxInstance this also covers PrefabList and does no pre-spawn first; shared
        // actors are not touched.
        var resourceManager = Singleton<ResourceManager>.Instance;
        var prefabList = _resourceConfig.PrefabList;
        for (int i = 0; i < prefabList.Count; ++i)
        {
            resourceManager.DespawnAll(_basePrefabName, prefabList[i]);
        }

        var missileList = _resourceConfig.MissileList;
        for (int i = 0; i < missileList.Count; ++i)
        {
            var prefabName = missileList[i];
            resourceManager.DespawnAll(_basePrefabName, prefabName);
        }

        var fxList = _resourceConfig.FxList;
        for (int i = 0; i < fxList.Count; ++i)
        {
            var prefabName = fxList[i];				// Fx特效
            resourceManager.DespawnAll(_basePrefabName, prefabName);
        }
    }

    /// <summary>
    /// 判断本Actor及其依赖的资源是否全部回收
    /// </summary>
    public bool IsAllDespawned()
    {
        // Returns false at the first prefab, missile or fx name that still has a spawned instance
        // in this actor's group; empty lists give true, and shared actors are not checked.
        var resourceManager = Singleton<ResourceManager>.Instance;
        var prefabList = _resourceConfig.PrefabList;
        int count = prefabList.Count;

        for (int i = 0; i < count; ++i)
        {
            var prefabName = prefabList[i];
            if (resourceManager.GetSpawnedCount(_basePrefabName, prefabName) > 0)
                return false;
        }

        var missileList = _resourceConfig.MissileList;
        count = missileList.Count;
        for (int i = 0; i < count; ++i)
        {
            var prefabName = missileList[i];
            if (resourceManager.GetSpawnedCount(_basePrefabName, prefabName) > 0)
                return false;
        }

        var fxList = _resourceConfig.FxList;
        count = fxList.Count;
        for (int i = 0; i < count; ++i)
        {
            var prefabName = fxList[i];				// Fx特效
            if (resourceManager.GetSpawnedCount(_basePrefabName, prefabName) > 0)
                return false;
        }

        return true;
    }

    /// <summary>
    /// Looks only at isOnlyResource shared entries and checks each one's base prefab in that
    /// actor's own pool group, since the actor name is passed as both group and prefab; with no
    /// such entries it returns true.
    /// </summary>
    public bool IsSafeDespawned()
    {
        var resourceManager = Singleton<ResourceManager>.Instance;

        var sharedResourceList = _resourceConfig.SharedResourceList;
        int count = sharedResourceList.Count;

        var actorResourceManager = Singleton<ActorResourceManager>.Instance;
        for (int i = 0; i < count; i++)
        {
            var actorShare = sharedResourceList[i];
            if (!actorShare.isOnlyResource)
                continue;

            var targetActor = actorShare.actor;

            if (resourceManager.GetSpawnedCount(targetActor, targetActor) > 0)
                return false;
        }

        return true;
    }

#endregion

    /// <summary>
    /// Releases textures and the sound list but leaves the base, missile, fx and animation prefabs
    /// alone, then repeats for each shared actor that is not isOnlyResource.
    /// </summary>
    public void UnloadResources(string reference = "", bool updateUsedTime = true, bool unLoadShare = true)
    {
        var resourceManager = Singleton<ResourceManager>.Instance;

        // A non-null result means a texture asset exists; its own Unload runs before
        // ResourceManager drops the prefab.
        ActorTextures actorTextures = GetTextureList(true);
        if (actorTextures != null)
        {
            actorTextures.Unload();
            resourceManager.UnloadPrefab(_texturePrefab);
        }

        ActorSoundList actorSoundList = GetSoundList(true);
        if (actorSoundList != null)
        {
            resourceManager.UnloadPrefab(_soundListPrefab);
        }


        // Goes through the private setter; the getter re-evaluates load state on its next read
        // instead of returning the cached true.
        IsResourcePreloaded = false;
        // Callers that must not change the actor's position in Compare order pass false.
        if(updateUsedTime)
        _lastUsedTime = Time.unscaledTime;

        var sharedResourceList = _resourceConfig.SharedResourceList;
        int count = sharedResourceList.Count;
        if (count > 0)
        {
            var actorResourceManager = Singleton<ActorResourceManager>.Instance;
            for (int i = 0; i < count; i++)
            {
                var actorShare = sharedResourceList[i];
                if (actorShare.isOnlyResource)
                    continue;

                var targetActorResource = actorResourceManager.GetActorResource(actorShare.actor);
                // With unLoadShare false, a shared actor named like "Boss_Share" is kept, while
                // one without "_Share" in its name is unloaded anyway.
                bool shouldUnLoad = targetActorResource.IsShare ? unLoadShare : true;

                if (shouldUnLoad)
                {
                    // The recursive call passes updateUsedTime on but leaves unLoadShare at its
                    // default of true, so the switch applies one level deep only.
                    targetActorResource.UnloadResources(_basePrefabName, updateUsedTime);
                }
            }
        }
    }

    /// <summary>
    /// 加载本Actor,但不生成游戏物体
    /// </summary>
    public void Load(bool forcePreload = true, bool isIncludePrefabs = true, string reference = "")
    {
        // Synchronous loader: the first call creates the sound group if MasterAudio lacks it and
        // loads the base, missile and fx prefabs when asked; later calls load those prefabs only
        // while IsPrefabsLoaded is false. Textures, sound list and animation are not loaded here,
        // and forcePreload is only passed on to shared actors.
        var resourceManager = Singleton<ResourceManager>.Instance;

		if (_isInitialized)
		{
			if (isIncludePrefabs && !IsPrefabsLoaded)
            {
                resourceManager.LoadPrefab<Transform>(_basePrefabName);

				var missileList = _resourceConfig.MissileList;
                for (int i = 0; i < missileList.Count; ++i)
                {
                    resourceManager.LoadPrefab<Transform>(missileList[i]);
                }

				var fxList = _resourceConfig.FxList;
				for (int i = 0; i < fxList.Count; ++i)
				{
					var fxPrefab = fxList[i];				// Fx特效
                    resourceManager.LoadPrefab<Transform>(fxPrefab);
				}
			}
		}
		else
		{
			// 加载动态声音管理
			var soundGroupPrefab = _resourceConfig.SoundGroupPrefab;
            // The existence check keeps a second group creator from being made when another actor
            // already registered the same group.
            if (soundGroupPrefab != string.Empty && !MasterAudio.SoundGroupExists(soundGroupPrefab))
				resourceManager.CreateInstance<DynamicSoundGroupCreator>(soundGroupPrefab);

			if (isIncludePrefabs)
			{
                resourceManager.LoadPrefab<Transform>(_basePrefabName);

				var missileList = _resourceConfig.MissileList;
				for (int i = 0; i < missileList.Count; ++i)
				{
                    resourceManager.LoadPrefab<Transform>(missileList[i]);
				}

				var fxList = _resourceConfig.FxList;
				for (int i = 0; i < fxList.Count; ++i)
				{
					var fxPrefab = fxList[i];				// Fx特效
                    resourceManager.LoadPrefab<Transform>(fxPrefab);
				}
			}

		    // Marked initialized even when isIncludePrefabs was false, so a later call with
		    // prefabs goes through the top-up branch.
		    _isInitialized = true;
		}

        // Without a reference the actor records itself; shared actors below receive this actor's
        // name instead.
        if(string.IsNullOrEmpty(reference))
            reference = _basePrefabName;
        _referenceList.Add(reference);
        if (Global.LOG)
            Debug.Log(string.Format("Actor resource {0} add reference {1}, count {2}!", _basePrefabName, reference, _referenceList.Count));

		// 设置为当前引用
        _lastUsedTime = float.MaxValue;

        var sharedResourceList = _resourceConfig.SharedResourceList;
        int count = sharedResourceList.Count;
        // Unlike UnloadResources, every shared entry is visited here, including isOnlyResource
        // ones.
        if (count > 0)
        {
            var actorResourceManager = Singleton<ActorResourceManager>.Instance;
            for (int i = 0; i < count; i++)
            {
                var actorShare = sharedResourceList[i];
                var shareActorResource = actorResourceManager.GetActorResource(sharedResourceList[i].actor);

                // Example: isIncludePrefabs true and an isOnlyResource entry give false, so that
                // actor loads its sound group but none of its prefabs.
                var shareIncludePrefabs = isIncludePrefabs && !actorShare.isOnlyResource;
                    shareActorResource.Load(forcePreload, shareIncludePrefabs, _basePrefabName);
            }
        }
    }


    /// <summary>
    /// 加载本Actor,但不生成游戏物体
    /// </summary>
    public void LoadAsync(bool forcePreload = true, bool isIncludePrefabs = true, ResourcePriority priority = ResourcePriority.High, string reference = "")
	{
        // Asynchronous loader; the top-up branch needs both _isInitialized and IsResourceLoaded,
        // so while the sound group is still missing, later calls repeat the full first-time
        // request set.
        var resourceManager = Singleton<ResourceManager>.Instance;

        if (_isInitialized && IsResourceLoaded)
        {
            // Applies after UnloadResources cleared the preload flag: textures and the sound list
            // are requested again.
            if (forcePreload && !IsResourcePreloaded)
            {
                if (Global.LOG)
                    Debug.Log(string.Format("Reload actor resource async: {0}, {1}, {2}", _basePrefabName, forcePreload, Time.unscaledTime));

                resourceManager.LoadPrefabAsync<ActorTextures>(_texturePrefab, priority, false);

                if (_soundListPrefab != string.Empty)
                {
                    resourceManager.LoadPrefabAsync<ActorSoundList>(_soundListPrefab, priority, false);
                }
			}

            if (isIncludePrefabs && !IsPrefabsLoaded)
            {
                resourceManager.LoadPrefabAsync<Transform>(_basePrefabName, priority, false);

                // High stays High; any other value becomes the enum value one below it for
                // missiles and fx, while the base prefab keeps the given priority.
                var prefabPriority = (priority == ResourcePriority.High) ? (priority) : (priority - 1);
                var missileList = _resourceConfig.MissileList;
                for (int i = 0; i < missileList.Count; ++i)
                {
                    resourceManager.LoadPrefabAsync<Transform>(missileList[i], prefabPriority, false);
                }

                var fxList = _resourceConfig.FxList;
                for (int i = 0; i < fxList.Count; ++i)
                {
                    var fxPrefab = fxList[i];				// Fx特效
                    resourceManager.LoadPrefabAsync<Transform>(fxPrefab, prefabPriority, false);
                }
            }
        }
        else
        {
            if(!string.IsNullOrEmpty(_texturePrefab))
            {
                resourceManager.LoadPrefabAsync<ActorTextures>(_texturePrefab, priority, false);
            }

            // 加载动态声音管理
            var soundGroupPrefab = _resourceConfig.SoundGroupPrefab;
            if (soundGroupPrefab != string.Empty && !MasterAudio.SoundGroupExists(soundGroupPrefab))
            {
                // The creator asset is only loaded here; CreateSoundGroupCallBack instantiates it
                // once the load completes.
                resourceManager.LoadPrefabAsync<DynamicSoundGroupCreator>(soundGroupPrefab, priority, false,
                    CreateSoundGroupCallBack);
            }


            if(!string.IsNullOrEmpty(_soundListPrefab))
            {
                resourceManager.LoadPrefabAsync<ActorSoundList>(_soundListPrefab, priority, false);
            }

			if (!string.IsNullOrEmpty(_animationPrefab))
            {
				resourceManager.LoadPrefabAsync<ActorAnimations>(_animationPrefab, priority, false);
			}

			if (isIncludePrefabs)
			{
				resourceManager.LoadPrefabAsync<Transform>(_basePrefabName, priority, false);

                var prefabPriority = (priority == ResourcePriority.High) ? (priority) : (priority - 1);
				var missileList = _resourceConfig.MissileList;
				for (int i = 0; i < missileList.Count; ++i)
				{
                    resourceManager.LoadPrefabAsync<Transform>(missileList[i], prefabPriority, false);
				}

				var fxList = _resourceConfig.FxList;
				for (int i = 0; i < fxList.Count; ++i)
				{
					var fxPrefab = fxList[i];				// Fx特效
                    resourceManager.LoadPrefabAsync<Transform>(fxPrefab, prefabPriority, false);
				}
			}

			// Set as soon as the requests are issued, not when they finish; completion is checked
			// through IsLoaded and the Is*Loaded properties.
			_isInitialized = true;

            if (Global.LOG)
                Debug.Log(string.Format("Load actor resource async: {0}, {1}", _basePrefabName, Time.unscaledTime));
        }

        if (string.IsNullOrEmpty(reference))
            reference = _basePrefabName;
        _referenceList.Add(reference);
        if (Global.LOG)
            Debug.Log(string.Format("Actor resource {0} add reference {1}, count {2}!", _basePrefabName, reference, _referenceList.Count));
		// 正在使用的资源不需要处理
        _lastUsedTime = float.MaxValue;

        var sharedResourceList = _resourceConfig.SharedResourceList;
        int count = sharedResourceList.Count;
        if (count > 0)
        {
            var actorResourceManager = Singleton<ActorResourceManager>.Instance;
            for (int i = 0; i < count; i++)
            {
                var actorShare = sharedResourceList[i];
                var shareActorResource = actorResourceManager.GetActorResource(sharedResourceList[i].actor);

                var shareIncludePrefabs = isIncludePrefabs && !actorShare.isOnlyResource;

                // Shared actors are requested at the same priority, with this actor's name as
                // their reference.
                shareActorResource.LoadAsync(forcePreload, shareIncludePrefabs, priority, _basePrefabName);
            }
        }
    }

    /// <summary>
    /// 动态声音管理池callback
    /// </summary>
    /// <param name="prefab"></param>
    /// <param name="param"></param>
    void CreateSoundGroupCallBack(UnityEngine.Object prefab, object param = null)
    {
        // Ignores both arguments and creates the instance by the configured sound group name.
        Singleton<ResourceManager>.Instance.CreateInstance<DynamicSoundGroupCreator>(_resourceConfig.SoundGroupPrefab);
    }

    /// <summary>
    /// 判断共享动作资源是否加载完成,只要满足必要条件就返回true.
    /// </summary>
    public bool IsSharedActorNecessaryPrefabLoad()
    {
        // Checks only the texture prefab of each shared actor that is not isOnlyResource, one
        // level deep; returns true when there is none.
        var sharedResourceList = _resourceConfig.SharedResourceList;
        int count = sharedResourceList.Count;
        if (count > 0)
        {
            var actorResourceManager = Singleton<ActorResourceManager>.Instance;
            for (int i = 0; i < count; i++)
            {
                var actorShare = sharedResourceList[i];
                if (actorShare.isOnlyResource)
                    continue;

                var targetActorResource = actorResourceManager.GetActorResource(actorShare.actor);
                if (!targetActorResource.IsTexturePrefabLoaded)
                    return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Checks run in a fixed order: own texture, own animation, the global battle assets (only when
    /// isGlobalResource is true), then shared actors' textures.
    /// </summary>
    public bool IsNecessaryPrefabLoad(bool isGlobalResource = false)
    {
        if (!IsTexturePrefabLoaded)
            return false;

        if (!IsAnimationPrefabLoaded)
            return false;

        if (!IsGloablResourceLoadFinish && isGlobalResource)
            return false;

        if (!IsSharedActorNecessaryPrefabLoad())
            return false;

        return true;
    }
	public bool IsTexturePrefabLoaded
	{
		get
		{
            // Not cached; every read asks ResourceManager again.
            var resourceManager = Singleton<ResourceManager>.Instance;
            if (!resourceManager.IsFinishLoad(_texturePrefab))
                return false;

			return true;
		}
	}

	public bool IsAnimationPrefabLoaded
	{
		get
		{
            var resourceManager = Singleton<ResourceManager>.Instance;
            if (!resourceManager.IsFinishLoad(_animationPrefab))
                return false;

			return true;
		}
	}

	public bool IsResourcePreloaded
	{
		get
		{
            // Once true it stays true until UnloadResources resets it.
            if (_isResourcePreloaded)
                return true;

            if (!IsTexturePrefabLoaded)
                return false;

            var resourceManager = Singleton<ResourceManager>.Instance;
            // The sound list is only required when a sound group was configured.
            if(!string.IsNullOrEmpty(_soundListPrefab) && !resourceManager.IsFinishLoad(_soundListPrefab))
                return false;

            _isResourcePreloaded = true;

            return true;
		}
		private set
		{
			_isResourcePreloaded = value;
		}
	}

	/// <summary>
	/// 资源加载,但需要预加载的资源没加载完,所以无法进行预生成操作.
	/// </summary>
	bool IsResourceLoaded
	{
		get 
		{
            // Depends only on the sound group being registered in MasterAudio; with no sound group
            // configured it is true at once.
            if (_isResourceLoaded)
                return true;

			var soundGroupPrefab = _resourceConfig.SoundGroupPrefab;
            if (!string.IsNullOrEmpty(soundGroupPrefab) && !MasterAudio.SoundGroupExists(soundGroupPrefab))
                return false;

            _isResourceLoaded = true;

			return true;
		}
	}

	/// <summary>
	/// 本Actor和Actor依赖的资源Prefab是否加载完成
	/// </summary>
	public bool IsPrefabsLoaded
	{
		get
		{
            if (_isPrefabsLoaded)
                return true;

            // True only when the base prefab and every missile and fx prefab report finished; the
            // first unfinished one ends the check.
            var resourceManager = Singleton<ResourceManager>.Instance;
            if (!resourceManager.IsFinishLoad(_basePrefabName))
                return false;

			var missileList = _resourceConfig.MissileList;
			for (int i = 0; i < missileList.Count; ++i)
			{
                if (!resourceManager.IsFinishLoad(missileList[i]))
					return false;
			}

			var fxList = _resourceConfig.FxList;
			for (int i = 0; i < fxList.Count; ++i)
			{
                if (!resourceManager.IsFinishLoad(fxList[i]))
					return false;
			}

            _isPrefabsLoaded = true;

            return true;
		}
		set
		{
			_isPrefabsLoaded = value;
		}
	}

	public bool IsGloablResourceLoadFinish
	{
		get
		{
            // Checks three fixed asset names on every read; nothing is cached.
            var resourceManager = Singleton<ResourceManager>.Instance;
            if (!resourceManager.IsFinishLoad("Battle"))
                return false;

            if (!resourceManager.IsFinishLoad("BattleExtra"))
                return false;

            if (!resourceManager.IsFinishLoad("Buff"))
                return false;

			return true;
		}
	}
    /// <summary>
    /// 资源是否完成加载,isPreloadResource会检查贴图是否预处理过.
    /// </summary>
    /// <param name="isPreloadResource"></param>
    /// <param name="isIncludePrefabs"></param>
    /// <returns></returns>
    public bool IsLoaded(bool isIncludePrefabs = true, bool isPreloadResource = true)
	{
        // Fails until Load or LoadAsync has run; then resource, preload and prefab checks are
        // chained, each skipped once one fails.
        if (!_isInitialized)
        {
            return false;
        }

        var flag = IsResourceLoaded;
        if (flag && isPreloadResource)
		    flag = IsResourcePreloaded;
        if (flag && isIncludePrefabs)
            flag = IsPrefabsLoaded;

        var sharedResourceList = _resourceConfig.SharedResourceList;
        int count = sharedResourceList.Count;
        // Shared actors are only checked when this actor's own checks passed; isOnlyResource
        // entries are skipped.
        if (flag && count > 0)
        {
            var actorResourceManager = Singleton<ActorResourceManager>.Instance;
            for (int i = 0; i < count; i++)
            {
                var actorShare = sharedResourceList[i];
                if (actorShare.isOnlyResource)
                    continue;

                var shareActorResource = actorResourceManager.GetActorResource(sharedResourceList[i].actor);
                isIncludePrefabs &= !actorShare.isOnlyResource;
                // Each shared actor is checked with the same flags, recursing through its own
                // shared list; the loop stops at the first one not loaded.
                flag = shareActorResource.IsLoaded(isIncludePrefabs, isPreloadResource);
                if (!flag)
                    break;
            }
        }

        return flag;
	}
#region 预生成

	/// <summary>
	/// Pre spawn instance.
	/// </summary>
	/// <param name="preloadCount">Preload count.</param>
	/// <param name="forcePreSpawn">If set to <c>true</c> force pre spawn.</param>
	/// <param name="forcePreload">If set to <c>true</c> force preload.</param>
	public void PreSpawn(int preloadCount, bool forcePreSpawn, bool forcePreload)
	{
        // Skipped for this actor when its base prefab is already pre-spawned, unless forced;
        // shared actors are still visited below either way.
        var resourceManager = Singleton<ResourceManager>.Instance;
        if (forcePreSpawn || !resourceManager.IsPreSpawned(_basePrefabName, _basePrefabName)) 
		{
            var startTime = Time.realtimeSinceStartup;
            if (Global.LOG)
                Debug.Log(string.Format("Start pre spawn actor: {0}, force preload {1}.", _basePrefabName, forcePreload));

			var prefabConfig = Singleton<PrefabConfig>.Instance;

            // Loads synchronously with default arguments, so each run also adds a reference under
            // this actor's own name.
            Load(forcePreload);

            resourceManager.PreSpawn(_basePrefabName, _basePrefabName, preloadCount);
            // Texture and animation are pre-spawned with the same count as the base prefab.
            resourceManager.PreSpawnTexture(_basePrefabName, _texturePrefab, preloadCount);
            resourceManager.PreSpawnAnimation(_basePrefabName, _animationPrefab, preloadCount);

			var missileList = _resourceConfig.MissileList;
			if (missileList.Count > 0)
			{
				for (int i = 0; i < missileList.Count; ++i)
				{
					var prefab = missileList[i];
					var preloadMissileCount = prefabConfig.GetConfig(prefab).preloadCount;

                    // Counts multiply: preloadCount 2 and a missile configured with preloadCount 3
                    // give 6 instances.
                    resourceManager.PreSpawn(_basePrefabName, prefab, preloadCount * preloadMissileCount);
				}
			}

			var fxList = _resourceConfig.FxList;
			if (fxList.Count > 0)
			{
				for (int i = 0; i < fxList.Count; ++i)
				{
					var prefab = fxList[i];
					var preloadFxCount = prefabConfig.GetConfig(prefab).preloadCount;

                    resourceManager.PreSpawn(_basePrefabName, prefab, preloadCount * preloadFxCount);
				}
			}


            // Registers the actor with ActorResourceManager's unload tasks once its pools are
            // filled.
            Singleton<ActorResourceManager>.Instance.AddUnloadTask(_basePrefabName);
			if (Global.LOG)
				Debug.Log(string.Format("Finish pre spawn actor: {0}, elapsed: {1}", _basePrefabName, Time.realtimeSinceStartup - startTime));
		}

        var sharedResourceList = _resourceConfig.SharedResourceList;
        int count = sharedResourceList.Count;
        if (count > 0)
        {
            var actorResourceManager = Singleton<ActorResourceManager>.Instance;
            for (int i = 0; i < sharedResourceList.Count; i++)
            {
                var actorShare = sharedResourceList[i];
                if (actorShare.isOnlyResource)
                    continue;

                // share actor使用本资源时,才预生成share actor.
                var shareActorResource = actorResourceManager.GetActorResource(sharedResourceList[i].actor);

                // Shared actors receive the unmultiplied preloadCount and the same flags.
                shareActorResource.PreSpawn(preloadCount, forcePreSpawn, forcePreload);
            }
        }
    }

	/// <summary>
	/// Pre spawn instance.同步加载资源,同步生成
	/// </summary>
	/// <param name="preloadCount">Preload count.</param>
	/// <param name="forcePreSpawn">If set to <c>true</c> force pre spawn.</param>
	/// <param name="forcePreload">If set to <c>true</c> force preload.</param>
	public void PreSpawnSync(int preloadCount, bool forcePreSpawn, bool forcePreload)
	{
        // Unlike PreSpawn this calls no Load, so it adds no reference and leaves _lastUsedTime
        // unchanged; pools are filled synchronously.
        var resourceManager = Singleton<ResourceManager>.Instance;
        if (forcePreSpawn || !resourceManager.IsPreSpawned(_basePrefabName, _basePrefabName)) 
		{
            var startTime = Time.realtimeSinceStartup;
            if (Global.LOG)
                Debug.Log(string.Format("Start pre spawn actor: {0}, force preload {1}.", _basePrefabName, forcePreload));

			if (!string.IsNullOrEmpty (_texturePrefab)) 
			{
                resourceManager.PreSpawnSync(_basePrefabName, _texturePrefab, preloadCount);
			}

			if (!string.IsNullOrEmpty (_animationPrefab)) 
			{
                resourceManager.PreSpawnSync(_basePrefabName, _animationPrefab, preloadCount);
			}

			// 加载动态声音管理
			var soundGroupPrefab = _resourceConfig.SoundGroupPrefab;
            if (!string.IsNullOrEmpty(soundGroupPrefab) && !MasterAudio.SoundGroupExists(soundGroupPrefab))
            {
                // The sound group and sound list are still requested asynchronously at High
                // priority.
                resourceManager.LoadPrefabAsync<DynamicSoundGroupCreator>(soundGroupPrefab, null, null, null, ResourcePriority.High, false);
            }

            if(!string.IsNullOrEmpty(_soundListPrefab))
            {
                resourceManager.LoadPrefabAsync<ActorSoundList>(_soundListPrefab, null, null, null, ResourcePriority.High, false);
            }

			var prefabConfig = Singleton<PrefabConfig>.Instance;

			var missileList = _resourceConfig.MissileList;
			if (missileList.Count > 0)
			{
				for (int i = 0; i < missileList.Count; ++i)
				{
					var prefab = missileList[i];
					var preloadMissileCount = prefabConfig.GetConfig(prefab).preloadCount;

                    resourceManager.PreSpawnSync(_basePrefabName, prefab, preloadCount * preloadMissileCount);
				}
			}

			var fxList = _resourceConfig.FxList;
			if (fxList.Count > 0)
			{
				for (int i = 0; i < fxList.Count; ++i)
				{
					var prefab = fxList[i];
					var preloadFxCount = prefabConfig.GetConfig(prefab).preloadCount;

                    // Same multiplication as in PreSpawn: preloadCount times each fx prefab's
                    // configured count.
                    resourceManager.PreSpawnSync(_basePrefabName, prefab, preloadCount * preloadFxCount);
				}
			}

            // The base prefab is pre-spawned after its textures, animation, missiles and fx.
            resourceManager.PreSpawnSync(_basePrefabName, _basePrefabName, preloadCount);

            Singleton<ActorResourceManager>.Instance.AddUnloadTask(_basePrefabName);
			if (Global.LOG) 
				Debug.Log (string.Format("Finish pre spawn actor: {0}, elapsed: {1}", _basePrefabName, Time.realtimeSinceStartup - startTime));
		}

        var sharedResourceList = _resourceConfig.SharedResourceList;
        int count = sharedResourceList.Count;
        if (count > 0)
        {
            var actorResourceManager = Singleton<ActorResourceManager>.Instance;
            for (int i = 0; i < sharedResourceList.Count; i++)
            {
                var actorShare = sharedResourceList[i];
                if (actorShare.isOnlyResource)
                    continue;

                // share actor使用本资源时,才预生成share actor.
                var shareActorResource = actorResourceManager.GetActorResource(sharedResourceList[i].actor);

                shareActorResource.PreSpawnSync(preloadCount, forcePreSpawn, forcePreload);
            }
        }
    }
#endregion

	/// <summary>
	/// Usable as a Comparison for List.Sort: ascending by PrefabPriority value, then by
	/// LastUsedTime. Example: equal priority and times 10 and 25 give -1, so the older one comes
	/// first; loaded actors with float.MaxValue sort last within their priority.
	/// </summary>
	public static int Compare(ActorResource l, ActorResource r)
	{
        if ((int)l.PrefabPriority < (int)r.PrefabPriority)
            return -1;
        if ((int)l.PrefabPriority > (int)r.PrefabPriority)
            return 1;

        if (l.LastUsedTime < r.LastUsedTime)
            return -1;
        if (l.LastUsedTime > r.LastUsedTime)
            return 1;

        return 0;
	}
}
