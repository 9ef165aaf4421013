/*
 * Releases the shared portrait textures and the global resource list when a level other than the
 * main one starts loading, or shortly after the BattleShared UI group loads. It also holds level
 * completion until those assets are ready. Awake subscribes to LevelManager and UIManager events
 * only when the static isOpen switch is on and MemoryManager enables optimization. OnDestroy
 * checks the same conditions before unsubscribing. The finish coroutine polls every frame and
 * resumes the level once loading completes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class MemoryOptimizeManager : Singleton<MemoryOptimizeManager>
{
	/// <summary>
	/// Used without a null check when unloading and on a successful finish. Awake only logs a
	/// warning, and only in debug builds, when it is unbound.
	/// </summary>
	public ResourceListProxy globalResourceList;

	public MemoryOptimizeManager()
	{
	}

	protected override void Awake()
	{
		base.Awake();

		if (!isOpen) 
			return;

		MemoryManager memoryMgr = Singleton<MemoryManager>.Instance;
		if (!memoryMgr.EnableOptimize)
			return;
		
		if (globalResourceList == null && Global.DEBUG)
		{
			Debug.LogWarning(String.Format("Global resource list not bind!"));
		}

		LevelManager levelMgr = Singleton<LevelManager>.Instance;
		levelMgr.LevelLoadedEvent += OnLevelLoaded;
		levelMgr.LevelFinishingEvent += OnLevelPreFinish;
		levelMgr.LevelStartLoadingEvent += OnLevelUnload;

		Singleton<UIManager>.Instance.UIGroupLoadedEvent += OnUIGroupLoaded;
	}

	protected override void OnDestroy()
	{
		if (!isOpen) 
			return;

		MemoryManager memoryMgr = Singleton<MemoryManager>.Instance;
		if (memoryMgr != null && memoryMgr.EnableOptimize)
		{
			LevelManager levelMgr = Singleton<LevelManager>.Instance;
			if (levelMgr != null)
			{
				levelMgr.LevelLoadedEvent -= OnLevelLoaded;
				levelMgr.LevelFinishingEvent -= OnLevelPreFinish;
				levelMgr.LevelStartLoadingEvent -= OnLevelUnload;
			}

			UIManager uiMgr = Singleton<UIManager>.Instance;
			if (uiMgr != null)
			{
				uiMgr.UIGroupLoadedEvent -= OnUIGroupLoaded;
			}
		}

		base.OnDestroy();
	}

	private void OnLevelLoaded()
	{
		if (!Singleton<LevelManager>.Instance.IsMainLevel)
			return;
	}

	private IEnumerator LevelStartPreload()
	{
		CharacterPortraitConfigs portraitConfig = CharacterPortraitConfigs.GetConfigs(1);
		if (portraitConfig == null)
			yield break;

		LevelManager levelMgr = Singleton<LevelManager>.Instance;
		levelMgr.LevelStartPause();
		portraitConfig.LoadTexturesAsync();
		globalResourceList.LoadAsync();
		while (!portraitConfig.IsFinishAsyncLoading || !globalResourceList.IsLoaded)
		{
			yield return null;
		}
		levelMgr.LevelStartResume();
	}

	private void OnLevelUnload(string newLevel)
	{
		// Going back to the main level keeps the assets loaded.
		if (Singleton<LevelManager>.Instance.MainLevel == newLevel)
			return;

		UnloadGlobalTexture();
	}

	private void UnloadGlobalTexture()
	{
		CharacterPortraitConfigs.UnLoadPortraitConfig();
		globalResourceList.Unload();
	}

	private void OnLevelPreFinish(bool isSuccess)
	{
		StartCoroutine(LevelFinishPreload(isSuccess));
	}

	private IEnumerator LevelFinishPreload(bool isSuccess)
	{
		CharacterPortraitConfigs portraitConfig = CharacterPortraitConfigs.GetConfigs(1);
		if (portraitConfig == null)
			yield break;
		
		LevelManager levelMgr = Singleton<LevelManager>.Instance;
		levelMgr.LevelFinishPause();
		BattlePrepareMgr battlePrepareMgr = Singleton<GameManager>.Instance.BattlePrepareMgr;
		// A successful finish also waits on the global resource list. A failed one waits only for
		// the portrait textures, whose loading is polled here but not started.
		if (isSuccess)
		{
			globalResourceList.LoadAsync();
			while (!portraitConfig.IsFinishAsyncLoading || !globalResourceList.IsLoaded)
			{
				yield return null;
			}
		}
		else
		{
			while (!portraitConfig.IsFinishAsyncLoading)
			{
				yield return null;
			}
		}
		
		levelMgr.LevelFinishResume();

	}

	private void OnUIGroupLoaded(UIGroupType group)
	{
		if (group == UIGroupType.BattleShared)
		{
			StartCoroutine(UnloadGlobalTextureAfterSeconds());
		}
	}

	private IEnumerator UnloadGlobalTextureAfterSeconds()
	{
		// Releases the assets 0.2 seconds after the group reports loaded, not in the same frame.
		yield return new WaitForSeconds(0.2f);
		UnloadGlobalTexture();
	}

	/// <summary>
	/// Checked in both Awake and OnDestroy. Changing it between those calls leaves the hooks and
	/// unhooks out of step.
	/// </summary>
	private static bool isOpen = true;
}
