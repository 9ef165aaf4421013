/*
 * Loads prefabs and voice playlists when a level scene starts, keeping the inspector settings in
 * step with the LevelManager's shared level context. In Awake, a context that names a prefab
 * replaces the inspector fields. Otherwise the inspector values are stored in a new context. Awake
 * then instantiates each listed prefab at once. If an async prefab is named, a coroutine pauses
 * the level start, waits for that load, positions the instance and resumes. Start queues the voice
 * and guide voice playlists.
 */
using UnityEngine;
using System.Collections;


public class LevelPreload : MonoBehaviour
{
	public TagNamePair[] preloadPrefabList;

	[Header("异步加载的Prefab")]
	public string asyncPreloadPrefab;
	public Vector3 asyncPreloadPrefabBasePos;

	public int[] preloadVoiceList;
	public int preloadGuideVoice;

	void OnDestroy()
	{
		preloadPrefabList = null;
		preloadVoiceList = null;
	}

	void Awake ()
	{
		var levelMgr = Singleton<LevelManager>.Instance;
		var levelContext = levelMgr.LevelContext;

		// When either name is set, the context wins; the synchronous list becomes one untagged
		// entry whose name may be empty, which CreateInstance then skips.
		if(!string.IsNullOrEmpty(levelContext.preloadPrefab) || !string.IsNullOrEmpty(levelContext.asyncPreloadPrefab))
		{
			preloadPrefabList = new TagNamePair[]{new TagNamePair(){tag = string.Empty, Name = levelContext.preloadPrefab }};
			asyncPreloadPrefab = levelContext.asyncPreloadPrefab;
			asyncPreloadPrefabBasePos = levelContext.asyncPreloadPrefabBasePos;
		}
		else
		{
			// Only the first list entry is saved to the context; an empty list stores an empty
			// name.
			var prefab = (preloadPrefabList.Length > 0) ? preloadPrefabList[0].Name : string.Empty;
			levelMgr.LevelContext = new LevelContext(prefab, asyncPreloadPrefab, asyncPreloadPrefabBasePos);
		}

		if(Global.DATA_LOG)
		{
			Debug.LogFormat("LevelPreload Awake:{0}", Time.realtimeSinceStartup);
		}

		for(int i = 0; i < preloadPrefabList.Length; ++i)
		{
			CreateInstance(preloadPrefabList[i]);
		}

		if(!string.IsNullOrEmpty(asyncPreloadPrefab))
		{
			this.StartCoroutine (PreloadPrefabAsync ());
		}
	}

	IEnumerator PreloadPrefabAsync()
	{
		var startTime = Time.realtimeSinceStartup;
		var levelMgr = Singleton<LevelManager>.Instance;
		levelMgr.LevelStartPause ();
		ResourceManager resourceMgr = Singleton<ResourceManager>.Instance;

		// A rejected load request must still resume, or the level start would stay paused.
		if(!resourceMgr.LoadPrefabAsync<GameObject>(asyncPreloadPrefab, ResourcePriority.High, false, null, null, false, true))
		{
			levelMgr.LevelStartResume ();
			yield break;
		}

		// Polls once per frame until the resource manager reports the load finished.
		while(!resourceMgr.IsFinishLoad (asyncPreloadPrefab))
		{
			yield return null;
		}

		var go = Singleton<ResourceManager>.Instance.CreateInstance<GameObject>(asyncPreloadPrefab);

		if(go == null)
		{
			if(Global.DEBUG)
			{
				Debug.LogErrorFormat("Failed to load scene prefab: {0}", asyncPreloadPrefab);
			}
		}
		else
		{
			go.transform.position = asyncPreloadPrefabBasePos;
		}

			
		// Reached whether instance creation succeeded or failed, balancing the pause taken at the
		// start.
		levelMgr.LevelStartResume ();
	}

	// Use this for initialization
	void Start ()
	{
		var levelBgm = Singleton<LevelBackgroundMusic>.Instance;

		for(int i = 0; i < preloadVoiceList.Length; ++i)
		{
			levelBgm.ChangeVoicePlaylist(preloadVoiceList[i]);
		}

		// Zero means no guide voice is configured.
		if(preloadGuideVoice != 0)
		{
			levelBgm.ChangeGuideVoicePlaylist(preloadGuideVoice);
		}
	}

	static void CreateInstance(TagNamePair preafabConfig)
	{
		var tag = preafabConfig.tag;
		var prefabName = preafabConfig.Name;

		if(string.IsNullOrEmpty(prefabName))
		{
			return;
		}

		// With a tag set, the prefab is skipped if any object already carries that tag, which
		// avoids duplicate instances.
		if(!string.IsNullOrEmpty (tag))
		{
			if (GameObject.FindWithTag (tag))
			{
				return;
			}
		}

		Singleton<ResourceManager>.Instance.CreateInstance<GameObject>(preafabConfig.Name);
	}
}
