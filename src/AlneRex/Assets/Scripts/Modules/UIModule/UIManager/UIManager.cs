/*
 * Keeps the NGUI interface of each level in step with level loading: it tracks which UI group
 * prefabs and panel prefabs exist, loads them, registers their OpenClosePanel components and opens
 * or closes panels by PanelType. When a level starts loading, OnLevelUnload closes every panel,
 * hides the groups and resource configs and destroys non-resident panels. When the level has
 * loaded, OnLevelLoaded starts LevelStartPreload, which pauses the level start until the async
 * loads queued by ActiveUIGroupAsync have finished. Tick runs on an unscaled timer and turns
 * finished loads into instances. Panels report their own open and close transitions back through
 * the OnPanelStart/Finish methods, which keep the open-panel list and the top panel current and
 * raise the matching events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIManager : Singleton<UIManager>
{
	public const string DEFAULT_DESATURATE_PALETTE_SHADER = "Unlit/Transparent Desaturate (Palette)";
	public const string DEFAULT_DESATURATE_PALETTE_BILINEAR_SHADER
		= "Unlit/Transparent Desaturate (Palette bilinear)";
	public const string PALETTE_SHADER_KEYWORD = "(Palette)";
	public const string PALETTE_BILINEAR_SHADER_KEYWORD = "(Palette bilinear)";
	public const string DESATURATE_POSTFIX = " Desaturate";

	/// <summary>
	/// Indexed by the integer value of UIGroupType in GetPanelGroupPrefab, so entry i is the prefab
	/// base name for the group whose value is i, and the order must follow the enum.
	/// </summary>
	private static readonly string[] PANEL_GROUP_PREFAB = new string[] {
		"UI Root Main",
		"UI Root Battle",
		"UI Root PVP3",
		"UI Root Shared",
		"UI Root Battle Shared",
		"UI Root Login",		
		"UI Root Battle WorldBoss",
		"UI Root Battle IchigoTrial",		
	};

	public const string ON_CLICK_EVENT = "OnClick";
	public const string ON_PRESS_EVENT = "OnPress";

	public UIRoot mainUIRoot;
	public List<PanelPrefabConfig> panelPrefabConfigList;
	public List<PanelType> mainPreloadPanelList;
	public List<PanelType> mainOtherPanelList;
	/// <summary>
	/// The preload and other-panel counters hold how many async panel loads of each list are still
	/// pending; Tick decrements them through UpdatePanelLoadingState, and the flags turn true when
	/// a counter reaches zero so LoadUIGroupPanelAsync does not queue those lists again.
	/// </summary>
	private bool _isPreloadPanelLoaded;
	private int _preloadPanelLoadingCount;
	private bool _isOtherPanelLoaded;
	private int _otherPanelLoadingCount;
	public Material desaturateMaterial;
	public Material desaturatePaletteMaterial;

	private Dictionary<PanelType, PanelPrefabConfig> _panelPrefabConfigDict
		= new Dictionary<PanelType, PanelPrefabConfig>();
	/// <summary>
	/// Returned when a PanelType has no config; callers detect it by its empty name or its
	/// PanelType.None type.
	/// </summary>
	private PanelPrefabConfig _emptyPanelPrefabConfig = new PanelPrefabConfig
	{
		group = UIGroupType.Count,
		type = PanelType.None,
		name = string.Empty,
	};
	/// <summary>
	/// Cache of desaturated palette materials keyed by the source material's name, so materials
	/// that share a name share one clone.
	/// </summary>
	private Dictionary<string, Material> _desaturatePaletteMaterials = new Dictionary<string, Material>();
	
	/// <summary>
	/// One slot per UIGroupType value below Count; a slot stays null until CreateUIGroup fills it,
	/// and instances are kept (only deactivated) across level unloads.
	/// </summary>
	private Transform[] _uiGroupList = new Transform[(int)UIGroupType.Count];
	
	public string mainResourceConfig = "Main Resource Config";
	public string battleResourceConfig = "Battle Resource Config";

	/// <summary>
	/// Count serves as the "no group yet" value for both the current and the previous group.
	/// </summary>
	private UIGroupType _curUiGroupType = UIGroupType.Count;
	private UIGroupType _preUiGroupType = UIGroupType.Count; // 上一张地图是用来做PVP3地图buff判断的, 添加属性PreUiGroupType
	private PanelType _topOpenedPanel = PanelType.None;
	private List<OpenClosePanel> _curOpenedPanelList = new List<OpenClosePanel>();
	/// <summary>
	/// Scratch list reused by CloseAllPanel so closing panels never iterates the live open list.
	/// </summary>
	private List<OpenClosePanel> _tempOpenedPanelList = new List<OpenClosePanel>();
	/// <summary>
	/// Holds the panel instance currently registered for each PanelType; lookups, opening and
	/// closing all go through it.
	/// </summary>
	private Dictionary<PanelType, OpenClosePanel> _panelDict = new Dictionary<PanelType, OpenClosePanel>();

	// async
	private GameObject _mainResourceConfig;
	private GameObject _battleResourceConfig;
	/// <summary>
	/// Group types and panel types whose async prefab load has started but has not yet been
	/// instantiated by Tick.
	/// </summary>
	private List<UIGroupType> _uiGroupAsyncLoadList = new List<UIGroupType>();
	private List<PanelType> _panleAsyncLoadList = new List<PanelType>();
	
	private TimerEvent _timer;

	/// <summary>
	/// Opens that were deferred to a short timer, kept so ClosePanel can cancel a pending open of
	/// the same type.
	/// </summary>
	private List<AsyncOpenTask> _asyncOpenTaskList = new List<AsyncOpenTask>();
	/// <summary>
	/// Arguments of a deferred OpenPanelImpl call together with the timer that will run it.
	/// </summary>
	public class AsyncOpenTask
	{
		public TimerEvent timer;
		public OpenClosePanel panel;
		public bool noTween;
		public object param;
		public OpenClosePanel prePanel;
	}

	[Serializable]
	public struct PanelPrefabConfig
	{
		public UIGroupType group;
		public PanelType type;
		public string name;
		/// <summary>
		/// Resident panels are not destroyed in OnLevelUnload and survive the level change.
		/// </summary>
		public bool isResident;
	}

	public event Callback<PanelType> OnPanelStartOpenEvent;
	public event Callback<PanelType> OnPanelFinishOpenEvent;
	public event Callback<PanelType> OnPanelStartCloseEvent;
	public event Callback<PanelType> OnPanelFinishCloseEvent;
	public event Callback<UIGroupType> UIGroupLoadedEvent;
	public event Callback<string> OnNewPopNoticeEvent;
	public event Callback CancelDelayShowPopEvent;
	public event Callback<PanelType, bool> RegisterPanelEvent;

	#region Properties
	public UIGroupType CurUiGroupType
	{
		get
		{
			return _curUiGroupType;
		}
		set
		{
			// Each assignment shifts the old value into _preUiGroupType; for example setting
			// Battle and then MainWorld leaves PreUiGroupType as Battle.
			_preUiGroupType = _curUiGroupType;
			_curUiGroupType = value;
		}
	}

	public UIGroupType PreUiGroupType
	{
		get
		{
			return _preUiGroupType;
		}
	}

	/// <summary>
	/// True once no UI group load is pending and every preload panel load has finished; pending
	/// loads from mainOtherPanelList do not hold it back.
	/// </summary>
	public bool IsUIGroupLoaded
	{
		get
		{
			bool hasBasicUIGroup = _uiGroupAsyncLoadList.Count == 0;
			int preloadPanelLoadingCount = _preloadPanelLoadingCount;
			return hasBasicUIGroup 
				&& preloadPanelLoadingCount == 0;
		}
	}

	public Material DesaturateMaterial
	{
		get
		{
			return desaturateMaterial;
		}
	}

	public Material DesaturatePaletteMaterial
	{
		get
		{
			return desaturatePaletteMaterial;
		}
	}

	/// <summary>
	/// Materials whose shader name contains "(Palette)" or "(Palette bilinear)" get a desaturated
	/// clone, and all others share desaturateMaterial. The two tokens are exclusive: "(Palette
	/// bilinear)" does not contain "(Palette)" because a space follows "Palette". For example a
	/// material "Hero" with a "(Palette)" shader yields a cached clone named "Hero Desaturate"
	/// using DEFAULT_DESATURATE_PALETTE_SHADER; later calls with any material named "Hero" return
	/// that clone.
	/// </summary>
	public Material GetDesaturateMaterial(Material srcMaterial)
	{
		string key = srcMaterial.name;
		Shader srcShader = srcMaterial.shader;
		string srcShaderName = srcShader != null ? srcShader.name : string.Empty;
		bool isPaletteShader = srcShaderName.Contains(PALETTE_SHADER_KEYWORD);
		bool isPaletteBilinearShader = srcShaderName.Contains(PALETTE_BILINEAR_SHADER_KEYWORD);
		if (isPaletteShader || isPaletteBilinearShader)
		{
			Material result = null;
			if (_desaturatePaletteMaterials.TryGetValue(key, out result))
			{
				return result;
			}

			Shader newShader = Shader.Find(isPaletteShader ?
				DEFAULT_DESATURATE_PALETTE_SHADER : DEFAULT_DESATURATE_PALETTE_BILINEAR_SHADER);
			if (newShader == null)
			{
				if (Global.DEBUG)
				{
					Debug.LogWarning("Failed to find default desaturate palette shader.");
				}
				return desaturateMaterial;
			}
			// The clone copies the source material's properties; only its name, flags, main
			// texture and shader are changed below.
			result = new Material(srcMaterial);
			result.name = key + DESATURATE_POSTFIX;
			result.hideFlags =
				HideFlags.DontSave |
				HideFlags.NotEditable;
			result.mainTexture = null;
			result.shader = newShader;
			_desaturatePaletteMaterials.Add(key, result);
			return result;
		}
		return desaturateMaterial;
	}

	public bool HasPanelOpened()
	{
		return _curOpenedPanelList.Count > 0;
	}

	public List<OpenClosePanel> CurOpenedPanelList
	{
		get
		{
			return _curOpenedPanelList;
		}
	}

	public PanelType GetTopOpenedPanel()
	{
		return _topOpenedPanel;
	}

	public static LayerMask LayerMask
	{
		get
		{
			LayerMask layerMask = new LayerMask();
			// Sets one bit for the NGUI layer and one for the UI layer.
			layerMask = 1 << LayerMask.NameToLayer("NGUI") | 1 << LayerMask.NameToLayer("UI");
			return layerMask;
		}
	}
	#endregion

	//初始化
	protected override void Awake()
	{
		base.Awake();

		if (mainUIRoot == null && Global.DEBUG)
		{
			Debug.LogError("Main ui Root not bind!");
		}

		// Dictionary.Add throws if two configs share a PanelType, so each type may appear only
		// once in the list.
		for (int i = 0; i < panelPrefabConfigList.Count; ++i)
		{
			PanelPrefabConfig config = panelPrefabConfigList[i];
			_panelPrefabConfigDict.Add(config.type, config);
		}
		// The list is dropped after the dictionary is built; only _panelPrefabConfigDict is read
		// afterwards.
		panelPrefabConfigList = null;

		LevelManager levelManager = Singleton<LevelManager>.Instance;
		levelManager.LevelStartLoadingEvent += OnLevelUnload;
		levelManager.LevelLoadedEvent += OnLevelLoaded;

		// Tick runs on unscaled time with a 0.1f value, so async load polling continues while the
		// game time scale is zero.
		_timer = Singleton<TimerEventMgr>.Instance.Add(0, Tick, 0, 0.1f,
			TimeType.Unscaled);

	}

	protected override void OnDestroy()
	{
		LevelManager levelManager = Singleton<LevelManager>.Instance;
		if (levelManager != null)
		{
			levelManager.LevelStartLoadingEvent -= OnLevelUnload;
			levelManager.LevelLoadedEvent -= OnLevelLoaded;
		}

		if (_timer != null)
		{
			_timer.Cancel();
			_timer = null;
		}

		base.OnDestroy();
	}

	/// <summary>
	/// Close without tween so panels are closed before the scene changes. Groups are deactivated
	/// before the dictionary pass so that their panels are already unregistered, and the resource
	/// configs are hidden rather than destroyed so ActiveUIResourceConfig can reactivate them.
	/// </summary>
	private void OnLevelUnload(string levelName)
	{
		CloseAllPanel(true);

		// 释放面板占用的内存，但保留资源
		mainUIRoot.gameObject.SetActive(false);
		if (_mainResourceConfig != null)
		{
			_mainResourceConfig.SetActive(false);
		}
		if (_battleResourceConfig != null)
		{
			_battleResourceConfig.SetActive(false);
		}

		// Pending loads are dropped, so Tick will not instantiate anything for the old level.
		_uiGroupAsyncLoadList.Clear();
		_panleAsyncLoadList.Clear();
		_preloadPanelLoadingCount = 0;
		_otherPanelLoadingCount = 0;

		// 释放UIGroup (包括UIGroup中的PenelPrefab)
		int uiGroupCount = (int)UIGroupType.Count;
		for (int i = 0; i < uiGroupCount; ++i)
		{
			Transform uiGroup = _uiGroupList[i];
			if (uiGroup != null)
			{
				DeactiveUIGroup(uiGroup);
			}
		}

		// 移出不活动的面板Panel Prefab (UIGroup一定已经移出了)
		foreach (KeyValuePair<PanelType, OpenClosePanel> kvp in _panelDict)
		{
			PanelType type = kvp.Key;
			PanelPrefabConfig config = FindPanlePrefabConfig(type);
			if (config.type == PanelType.None)
			{
				continue;
			}

			// Panels without a config are skipped above and kept; of the rest, only non-resident
			// ones are destroyed.
			if (!config.isResident)
			{
				OpenClosePanel panel = kvp.Value;
				// Unity's Destroy is deferred to the end of the frame, so the panel's
				// unregistration cannot change _panelDict while this loop enumerates it.
				Destroy(panel.gameObject);
			}
		}

		// NGUI mode is switched off and the camera list emptied here; EasyTouchNGUISetup rebuilds
		// both after the next level loads.
		EasyTouch easyTouck = EasyTouch.instance;
		easyTouck.enabledNGuiMode = false;
		// 因为有些地图是通用的UI 切换地图删了camera 所以需要重新添加
		easyTouck.nGUICameras.Clear();

		// Clear atlas map
		Singleton<AtlasUnloaderManager>.Instance.UnloadAll();
	}

	/// <summary>
	/// Login and Global group types skip the preload coroutine, so they get no pause of the level
	/// start.
	/// </summary>
	private void OnLevelLoaded()
	{
		mainUIRoot.gameObject.SetActive(true);

		UISceneType uiSceneType = GetUISceneType(_curUiGroupType);
		if (uiSceneType == UISceneType.Main || uiSceneType == UISceneType.Battle)
		{
			StartCoroutine(LevelStartPreload());
		}

		// 利用NGUI的射线检测与EasyTouch结合
		EasyTouchNGUISetup();
	}

	/// <summary>
	/// Appends Global.LANGUAGE_VERSION to the base name, so each language build loads its own group
	/// prefab.
	/// </summary>
	private string GetPanelGroupPrefab(int index)
	{
		return string.Format("{0}{1}", PANEL_GROUP_PREFAB[index], Global.LANGUAGE_VERSION);
	}

	/// <summary>
	/// Maps the group type to a scene kind: Login to Login, the four battle group types to Battle,
	/// MainWorld to Main and anything else, including Count, to Global.
	/// </summary>
	public static UISceneType GetUISceneType(UIGroupType uiGroupType)
	{
		if (uiGroupType == UIGroupType.Login)
		{
			return UISceneType.Login;
		}
		else if (uiGroupType == UIGroupType.Battle
			|| uiGroupType == UIGroupType.PVP3
			|| uiGroupType == UIGroupType.WorldBoss
			|| uiGroupType == UIGroupType.IchigoTrial)
		{
			return UISceneType.Battle;
		}
		else if (uiGroupType == UIGroupType.MainWorld)
		{
			return UISceneType.Main;
		}
		else
		{
			return UISceneType.Global;
		}
	}

	/// <summary>
	/// Holds the level start (LevelStartPause) until IsUIGroupLoaded turns true, checking once per
	/// frame, then calls LevelStartResume.
	/// </summary>
	private IEnumerator LevelStartPreload()
	{
		LevelManager levelMgr = Singleton<LevelManager>.Instance;
		levelMgr.LevelStartPause();
		ActiveUIGroupAsync();
		while (!IsUIGroupLoaded)
		{
			yield return null;
		}
		levelMgr.LevelStartResume();
	}

	/// <summary>
	/// Only main levels get Camera.main added; on other levels the camera list stays empty after
	/// the Clear.
	/// </summary>
	private void EasyTouchNGUISetup()
	{
		EasyTouch easyTouck = EasyTouch.instance;
		easyTouck.enabledNGuiMode = true;
		easyTouck.nGUICameras.Clear();
		if (Singleton<LevelManager>.Instance.IsMainLevel)
		{
			EasyTouchAddNGUICamera(Camera.main);
		}
	}

	/// <summary>
	/// A camera without a UICamera component is skipped with a warning.
	/// </summary>
	private static void EasyTouchAddNGUICamera(Camera camera)
	{
		if (camera == null)
		{
			return;
		}

		UICamera uiCamera = camera.GetComponent<UICamera>();
		if (uiCamera == null)
		{
			if (Global.DEBUG)
			{
				Debug.LogWarning("Failed to find ui camera!");
			}
			return;
		}

		EasyTouch easyTouch = EasyTouch.instance;
		EasyTouch.NGUICamera nguiCamera;
		nguiCamera.camera = camera;
		// Touches are only tested on layers the camera both renders and accepts NGUI events on.
		nguiCamera.layerMask = camera.cullingMask & uiCamera.eventReceiverMask;
		easyTouch.nGUICameras.Add(nguiCamera);
	}

	// OpenClosePanel directly called, panel's Start will call.
	public void RegisterPanel(PanelType type, OpenClosePanel panel)
	{
		// A repeat registration replaces the instance silently; RegisterPanelEvent fires only the
		// first time a type enters the dictionary.
		if (_panelDict.ContainsKey(type))
		{
			_panelDict[type] = panel;
		}
		else
		{
			_panelDict.Add(type, panel);
			if (RegisterPanelEvent != null)
			{
				RegisterPanelEvent(type, panel.isInitialOpened);
			}
		}
	}

	// OpenClosePanel directly called, panel's OnDestroy will call.
	public void UnregisterPanel(PanelType type, OpenClosePanel panel)
	{
		OpenClosePanel curPanel = null;
		// Removes the entry only if it still points at this exact instance, so a panel being torn
		// down cannot remove a newer panel registered under the same type.
		if (!_panelDict.TryGetValue(type, out curPanel) || curPanel != panel)
		{
			return;
		}
		_panelDict.Remove(type);
	}

	/// <summary>
	/// Returns true when the panel opened now or an open was scheduled. An unregistered type is
	/// first instantiated with LoadPanel; if it can then be found, the open runs on a 0.01s
	/// unscaled timer instead of immediately, and ClosePanel can cancel it in the meantime.
	/// </summary>
	public bool OpenPanel(PanelType type, bool noTween = false, object param = null,
		OpenClosePanel prePanel = null)
	{
		bool succeed = false;
		OpenClosePanel panel = FindPanel(type);
		if (panel != null)
		{
			OpenPanelImpl(panel, noTween, param, prePanel);
			succeed = true;
		}
		else
		{
			LoadPanel(type);
			panel = FindPanel(type);
			if (panel != null)
			{
				AsyncOpenTask task = new AsyncOpenTask();
				task.panel = panel;
				task.noTween = noTween;
				task.param = param;
				task.prePanel = prePanel;
				task.timer = Singleton<TimerEventMgr>.Instance.Add(0.01f, OpenPanelNextFrame,
					task, TimeType.Unscaled);
				_asyncOpenTaskList.Add(task);
				succeed = true;
			}
			else if (Global.DEBUG)
			{
				Debug.LogWarning(type + " not registered");
			}
		}
		return succeed;
	}

	public bool OpenPanelClosePrePanel(PanelType type, bool noTween = false, object param = null,
		OpenClosePanel prePanel = null)
	{
		bool succeed = false;
		if (prePanel != null)
		{
			// The previous panel is closed with its tween before the new one opens.
			ClosePanel(prePanel.panelType, false);
		}
		OpenClosePanel panel = FindPanel(type);
		if (panel != null)
		{
			OpenPanelImpl(panel, noTween, param, prePanel);
			succeed = true;
		}
		else
		{
			// GetPanel loads the prefab when needed and logs a warning if the panel still cannot
			// be found; in that case false is returned.
			panel = GetPanel(type);
			if (panel != null)
			{
				AsyncOpenTask task = new AsyncOpenTask();
				task.panel = panel;
				task.noTween = noTween;
				task.param = param;
				task.prePanel = prePanel;
				task.timer = Singleton<TimerEventMgr>.Instance.Add(0.01f, OpenPanelNextFrame,
					task, TimeType.Unscaled);
				_asyncOpenTaskList.Add(task);
				succeed = true;
			}
		}
		return succeed;
	}

	/// <summary>
	/// Removes the task from the pending list before opening, so CancelAsyncOpenTask no longer sees
	/// a task that has run.
	/// </summary>
	private void OpenPanelNextFrame(object param)
	{
		AsyncOpenTask task = (AsyncOpenTask)param;
		_asyncOpenTaskList.Remove(task);
		OpenPanelImpl(task.panel, task.noTween, task.param, task.prePanel);
	}

	private void OpenPanelImpl(OpenClosePanel panel, bool noTween = false, object param = null,
		OpenClosePanel prePanel = null)
	{
		panel.Open(noTween, param, prePanel);
	}

	public bool OpenPrePanel(OpenClosePanel panel, bool noTween = false, object param = null)
	{
		OpenClosePanel prePanel = panel.PrePanel;
		if (prePanel == null)
		{
			return false;
		}
		// Opening the previous panel passes on its own PrePanel, so repeated calls step back along
		// the chain one panel at a time.
		OpenPanelImpl(prePanel, noTween, param, prePanel.PrePanel);
		return true;
	}

	public bool ClosePanel(PanelType type, bool noTween = false)
	{
		// Cancelling a pending deferred open first keeps a close from being overtaken by an open
		// that was scheduled earlier.
		CancelAsyncOpenTask(type);

		bool succeed = false;
		OpenClosePanel panel = null;
		_panelDict.TryGetValue(type, out panel);
		if (panel != null)
		{
			panel.Close(noTween);
			succeed = true;
		}
		else if (Global.DEBUG)
		{
			Debug.LogWarning(type + " not registered");
		}
		return succeed;
	}

	private void CancelAsyncOpenTask(PanelType type)
	{
		int count = _asyncOpenTaskList.Count;
		if (count == 0)
		{
			return;
		}
		// Only the first task of the given type is cancelled; the break after RemoveAt also keeps
		// the loop from reading past the shortened list.
		for (int i = 0; i < count; ++i)
		{
			AsyncOpenTask task = _asyncOpenTaskList[i];
			PanelType taskType = task.panel.PanelType;
			if (taskType == type)
			{
				task.timer.Cancel();
				_asyncOpenTaskList.RemoveAt(i);
				if (Global.LOG)
				{
					Debug.Log("Cancel async open: " + type);
				}
				break;
			}
		}
	}

	private OpenClosePanel FindPanel(PanelType type)
	{
		OpenClosePanel panel = null;
		_panelDict.TryGetValue(type, out panel);
		return panel;
	}

	/// <summary>
	/// Unlike FindPanel, loads the prefab synchronously when the type is not registered and may
	/// still return null.
	/// </summary>
	public OpenClosePanel GetPanel(PanelType type)
	{
		OpenClosePanel panel = FindPanel(type);
		if (panel == null)
		{
			LoadPanel(type);
			panel = FindPanel(type);
		}
		if (panel == null && Global.DEBUG)
		{
			Debug.LogWarning("Failed to get panel: " + type);
		}
		return panel;
	}

	public bool IsPanelOpend(PanelType type)
	{
		OpenClosePanel panel = null;
		_panelDict.TryGetValue(type, out panel);
		if (panel != null)
		{
			return panel.IsOpened;
		}
		return false;
	}

	public void CloseAllPanel(bool noTween = false)
	{
		// Closes a snapshot of the open list, so removals from _curOpenedPanelList, as done in
		// OnPanelStartClose, cannot skip panels during the loop.
		_tempOpenedPanelList.AddRange(_curOpenedPanelList);
		for (int i = 0, count = _tempOpenedPanelList.Count; i < count; ++i)
		{
			_tempOpenedPanelList[i].Close(noTween);
		}
		_tempOpenedPanelList.Clear();
	}

	/// <summary>
	/// Same snapshot pattern as CloseAllPanel, closing only panels whose PanelGroup matches.
	/// </summary>
	public void CloseAllPanel(PanelGroup panelGroup, bool noTween = false)
	{
		_tempOpenedPanelList.AddRange(_curOpenedPanelList);
		for (int i = 0, count = _tempOpenedPanelList.Count; i < count; ++i)
		{
			OpenClosePanel panel = _tempOpenedPanelList[i];
			if (panel.PanelGroup == panelGroup)
			{
				panel.Close(noTween);
			}
		}
		_tempOpenedPanelList.Clear();
	}

	public void OnPanelStartOpen(OpenClosePanel panel)
	{
		// The Contains check keeps a panel in the open list at most once even if it reports
		// opening twice.
		if (!_curOpenedPanelList.Contains(panel))
		{
			_curOpenedPanelList.Add(panel);
		}
		UpdateTopOpendedPanel(panel);
		if (OnPanelStartOpenEvent != null)
		{
			OnPanelStartOpenEvent(panel.panelType);
		}
	}

	public void OnPanelFinishOpen(OpenClosePanel panel)
	{
		if (OnPanelFinishOpenEvent != null)
		{
			OnPanelFinishOpenEvent(panel.panelType);
		}
	}

	/// <summary>
	/// Removes the panel before the top panel is recomputed, so a closing panel can no longer be
	/// chosen as the top.
	/// </summary>
	public void OnPanelStartClose(OpenClosePanel panel)
	{
		if (_curOpenedPanelList.Contains(panel))
		{
			_curOpenedPanelList.Remove(panel);
		}
		UpdateTopOpendedPanel(panel);
		if (OnPanelStartCloseEvent != null)
		{
			OnPanelStartCloseEvent(panel.panelType);
		}
	}

	public void OnPanelFinishClose(OpenClosePanel panel)
	{
		if (OnPanelFinishCloseEvent != null)
		{
			OnPanelFinishCloseEvent(panel.panelType);
		}
	}

	private void UpdateTopOpendedPanel(OpenClosePanel panel)
	{
		// Panels outside the Main group leave the top panel unchanged.
		if (panel.PanelGroup != PanelGroup.Main)
		{
			return;
		}
		// Picks the open Main-group panel with the greatest UIPanel depth, first one on ties; with
		// depths 5 and 10 the depth-10 panel wins, and with no candidates the result is
		// PanelType.None.
		int maxDepth = -1;
		_topOpenedPanel = PanelType.None;
		for (int i = 0; i < _curOpenedPanelList.Count; ++i)
		{
			OpenClosePanel curPanel = _curOpenedPanelList[i];
			if (curPanel.PanelGroup != PanelGroup.Main)
			{
				continue;
			}
			UIPanel uiPanel = curPanel.Panel;
			if (uiPanel == null)
			{
				continue;
			}
			if (uiPanel.depth > maxDepth)
			{
				_topOpenedPanel = curPanel.PanelType;
				maxDepth = uiPanel.depth;
			}
		}
	}

	private void Tick()
	{
		ResourceManager resourceManager = Singleton<ResourceManager>.Instance;
		// Polls the resource manager for finished group loads; an instance is created only if the
		// slot is still empty, and the entry is removed either way.
		for (int count = _uiGroupAsyncLoadList.Count, i = 0; i < count; ++i)
		{
			UIGroupType uiGroup = _uiGroupAsyncLoadList[i];
			int index = (int)uiGroup;
			string uiGroupPrefab = GetPanelGroupPrefab(index);
			if (resourceManager.IsInFinishedList(uiGroupPrefab))
			{
				if (GetUIGroup(uiGroup) == null)
				{
					CreateUIGroup(uiGroup, uiGroupPrefab);
				}
				// Stepping i and count back after RemoveAt keeps the next entry from being
				// skipped.
				_uiGroupAsyncLoadList.RemoveAt(i);
				--i;
				--count;
			}
		}

		for (int count = _panleAsyncLoadList.Count, i = 0; i < count; ++i)
		{
			PanelType panelType = _panleAsyncLoadList[i];
			PanelPrefabConfig config = GetPanlePrefabConfig(panelType);
			string panelPrefab = config.name;
			UIGroupType uiGroupType = config.group;
			if (resourceManager.IsInFinishedList(panelPrefab))
			{
				if (FindPanel(panelType) == null)
				{
					CreatePanel(uiGroupType, panelPrefab, panelType);
				}

				// The loading counters are updated even if the panel already existed, so a preload
				// never stays counted as pending.
				UpdatePanelLoadingState(panelType);

				_panleAsyncLoadList.RemoveAt(i);
				--i;
				--count;
			}
		}
	}

	/// <summary>
	/// A type in mainPreloadPanelList only counts against the preload counter, even if it is also
	/// in mainOtherPanelList.
	/// </summary>
	private void UpdatePanelLoadingState(PanelType panelType)
	{
		if (mainPreloadPanelList.Contains(panelType))
		{
			_preloadPanelLoadingCount -= 1;
			if (_preloadPanelLoadingCount == 0)
			{
				_isPreloadPanelLoaded = true;
			}
		}
		else if (mainOtherPanelList.Contains(panelType))
		{
			_otherPanelLoadingCount -= 1;
			if (_otherPanelLoadingCount == 0)
			{
				_isOtherPanelLoaded = true;
			}
		}
	}

	/// <summary>
	/// GlobalShared is always activated, then the current group, then BattleShared for battle
	/// scenes.
	/// </summary>
	private void ActiveUIGroupAsync()
	{
		// 加载shared面板
		ActiveUIGroupAsyncImpl(UIGroupType.GlobalShared);
		
		// 加载当前ui面板
		ActiveUIGroupAsyncImpl(_curUiGroupType);
		if (GetUISceneType(_curUiGroupType) == UISceneType.Battle)
		{
			// battle shared是在fighting场景存在的
			ActiveUIGroupAsyncImpl(UIGroupType.BattleShared);
		}
	}

	private void ActiveUIResourceConfig(UIGroupType uiGroup)
	{
		UISceneType type = GetUISceneType(uiGroup);
		if (type == UISceneType.Main)
		{
			// A tagged config placed in the scene takes precedence, and the manager neither
			// creates nor activates its own copy then.
			GameObject temporaryConfig = GameObject.FindWithTag("MainResourceConfig");
			if(temporaryConfig)
			{
				if(Global.DEBUG)
				{
					Debug.LogWarning("Main resource config prefab already exist in the scene!");
				}
			}
			else if (_mainResourceConfig == null)
			{
				_mainResourceConfig = Singleton<ResourceManager>.Instance.CreateInstance<GameObject>(
					mainResourceConfig);
			}
			else
			{
				_mainResourceConfig.SetActive(true);
			}
		}
		else if (type == UISceneType.Battle)
		{
			GameObject temporaryConfig = GameObject.FindWithTag("BattleResourceConfig");
			if(temporaryConfig)
			{
				if(Global.DEBUG)
				{
					Debug.LogWarning("Battle resource config already exist in the scene!");
				}
			}
			else if (_battleResourceConfig == null)
			{
				_battleResourceConfig = Singleton<ResourceManager>.Instance.CreateInstance<GameObject>(
					battleResourceConfig);
			}
			else
			{
				_battleResourceConfig.SetActive(true);
			}
		}
	}

	/// <summary>
	/// A loaded group is reactivated and its panels re-registered at once; otherwise its prefab
	/// load is queued for Tick. Panel preloading is requested in both cases.
	/// </summary>
	private void ActiveUIGroupAsyncImpl(UIGroupType uiGroup)
	{
		ActiveUIResourceConfig(uiGroup);

		// UIGroup激活或预加载
		Transform uiGroupRoot = GetUIGroup(uiGroup);
		if (uiGroupRoot != null)
		{
			ActiveUIGroup(uiGroupRoot, uiGroup);
		}
		else
		{
			LoadUIGroupAsync(uiGroup);
		}

		// UIGroup中的Panel激活或预加载
		LoadUIGroupPanelAsync(uiGroup);
	}

	/// <summary>
	/// Synchronous counterpart of ActiveUIGroupAsync: missing groups are instantiated immediately
	/// instead of being queued.
	/// </summary>
	private void ActiveUIGroup()
	{
		// 加载shared面板
		ActiveUIGroupImpl(UIGroupType.GlobalShared);
		
		// 加载当前ui面板
		ActiveUIGroupImpl(_curUiGroupType);
		if (GetUISceneType(_curUiGroupType) == UISceneType.Battle)
		{
			// battle shared是在fighting场景存在的
			ActiveUIGroupImpl(UIGroupType.BattleShared);
		}
	}

	private void ActiveUIGroupImpl(UIGroupType uiGroup)
	{
		ActiveUIResourceConfig(uiGroup);

		Transform uiGroupRoot = GetUIGroup(uiGroup);
		if (uiGroupRoot != null)
		{
			ActiveUIGroup(uiGroupRoot, uiGroup);
		}
		else
		{
			int index = (int)uiGroup;
			string uiGroupPrefab = GetPanelGroupPrefab(index);
			CreateUIGroup(uiGroup, uiGroupPrefab);
		}
	}

	// Find all the opened panel, register them.
	private void ActiveUIGroup(Transform uiGroup, UIGroupType uiGroupType)
	{
		// Activates the group and registers every panel found by FindComponentInChildrenBydeep1
		// whose type is not None.
		uiGroup.gameObject.SetActive(true);
		List<OpenClosePanel> openClosePanels = new List<OpenClosePanel>();
		ComponentUtil.FindComponentInChildrenBydeep1(uiGroup, ref openClosePanels);
		foreach (OpenClosePanel panel in openClosePanels)
		{
			if (panel.panelType == PanelType.None)
			{
				continue;
			}
			RegisterPanel(panel.PanelType, panel);
		}
	}

	private void DeactiveUIGroup(Transform uiGroup)
	{
		// 保存prefab
		List<OpenClosePanel> openClosePanels = new List<OpenClosePanel>();
		// Panels are unregistered so the dictionary no longer points into a hidden group; the
		// group instance itself is kept for reuse.
		ComponentUtil.FindComponentInChildrenBydeep1(uiGroup, ref openClosePanels);
		foreach (OpenClosePanel panel in openClosePanels)
		{
			if (panel.panelType == PanelType.None)
			{
				continue;
			}
			UnregisterPanel(panel.PanelType, panel);
		}

		// 保留实例
		uiGroup.gameObject.SetActive(false);
	}

	private void LoadUIGroupAsync(UIGroupType uiGroup)
	{
		int index = (int)uiGroup;
		string uiGroupPrefab = GetPanelGroupPrefab(index);
		ResourceManager resourceManager = Singleton<ResourceManager>.Instance;
		bool loading = resourceManager.LoadPrefabAsync<Transform>(
			uiGroupPrefab,
			ResourcePriority.High,
			false);
		// The group is tracked only when the resource manager reports that a load started.
		if (loading)
		{
			_uiGroupAsyncLoadList.Add(uiGroup);
		}
	}

	/// <summary>
	/// Only the MainWorld group has panels to preload. Each list is queued once until it finishes;
	/// if no load was started, the flag is set at once, so an empty list counts as loaded.
	/// </summary>
	private void LoadUIGroupPanelAsync(UIGroupType uiGroup)
	{
		if (uiGroup != UIGroupType.MainWorld)
		{
			return;
		}

		// PreloadPanels
		if (!_isPreloadPanelLoaded)
		{
			for (int count = mainPreloadPanelList.Count, i = 0; i < count; ++i)
			{
				if (LoadPanelAsync(mainPreloadPanelList[i], ResourcePriority.High))
				{
					_preloadPanelLoadingCount += 1;
				}
			}
			_isPreloadPanelLoaded = _preloadPanelLoadingCount == 0;
		}

		// Async load OtherPanels
		if (!_isOtherPanelLoaded)
		{
			for (int count = mainOtherPanelList.Count, i = 0; i < count; ++i)
			{
				if (LoadPanelAsync(mainOtherPanelList[i], ResourcePriority.Low))
				{
					_otherPanelLoadingCount += 1;
				}
			}
			_isOtherPanelLoaded = _otherPanelLoadingCount == 0;
		}
	}

	/// <summary>
	/// Returns false when the panel is already registered, has no config name, or the resource
	/// manager did not start a load; otherwise Tick instantiates it later.
	/// </summary>
	public bool LoadPanelAsync(PanelType panelType, ResourcePriority priority = ResourcePriority.High)
	{
		if (FindPanel(panelType) != null)
		{
			return false;
		}
		PanelPrefabConfig config = GetPanlePrefabConfig(panelType);
		string panelPrefab = config.name;
		if (panelPrefab == string.Empty)
		{
			return false;
		}
		ResourceManager resourceManager = Singleton<ResourceManager>.Instance;
		bool loading = resourceManager.LoadPrefabAsync<Transform>(
			panelPrefab,
			priority,
			false);
		if (!loading)
		{
			return false;
		}
		_panleAsyncLoadList.Add(panelType);
		return true;
	}

	/// <summary>
	/// Instantiates the panel synchronously under its configured group; it does nothing when the
	/// panel is registered or has no config.
	/// </summary>
	public void LoadPanel(PanelType panelType)
	{
		if (FindPanel(panelType) != null)
		{
			return;
		}

		PanelPrefabConfig config = GetPanlePrefabConfig(panelType);
		string panelPrefab = config.name;
		if (panelPrefab == string.Empty)
		{
			return;
		}
		CreatePanel(config.group, panelPrefab, panelType);
	}

	/// <summary>
	/// Logs a warning on a missing type; FindPanlePrefabConfig below does the same lookup without
	/// logging, for callers where a missing config is expected.
	/// </summary>
	public PanelPrefabConfig GetPanlePrefabConfig(PanelType type)
	{
		PanelPrefabConfig config;
		if (_panelPrefabConfigDict.TryGetValue(type, out config))
		{
			return config;
		}
		if (Global.DEBUG)
		{
			Debug.LogWarning(string.Format("Failed to get panel {0} prefab.", type));
		}
		return _emptyPanelPrefabConfig;
	}

	public PanelPrefabConfig FindPanlePrefabConfig(PanelType type)
	{
		PanelPrefabConfig config;
		if (_panelPrefabConfigDict.TryGetValue(type, out config))
		{
			return config;
		}
		return _emptyPanelPrefabConfig;
	}

	/// <summary>
	/// Indexes _uiGroupList directly by the enum value.
	/// </summary>
	public Transform GetUIGroup(UIGroupType uiGroup)
	{
		return _uiGroupList[(int)uiGroup];
	}

	private void CreateUIGroup(UIGroupType uiGroup, string uiGroupPrefab)
	{
		Transform instance = Singleton<ResourceManager>.Instance.CreateInstance<Transform>(uiGroupPrefab);
		if (instance == null)
		{
			return;
		}

		// Parenting under mainUIRoot puts the group into the NGUI hierarchy.
		NGUITools.AttachChild(mainUIRoot.gameObject, instance.gameObject);

		_uiGroupList[(int)uiGroup] = instance;

		// Registers the panels contained in the new group before UIGroupLoadedEvent fires, so
		// listeners can find them.
		ActiveUIGroup(instance, _curUiGroupType);

		if (UIGroupLoadedEvent != null)
		{
			UIGroupLoadedEvent(uiGroup);
		}
	}

	private void CreatePanel(UIGroupType uiGroup, string panelPrefab, PanelType panelType)
	{
		Transform instance = Singleton<ResourceManager>.Instance.CreateInstance<Transform>(panelPrefab);
		if (instance == null)
		{
			return;
		}

		// A panel can only be attached once its group is loaded; otherwise a warning is logged and
		// nothing is attached.
		Transform parent = GetUIGroup(uiGroup);
		if (parent == null)
		{
			if (Global.DEBUG)
			{
				Debug.LogWarning(string.Format("UI group {0} not load!", uiGroup));
			}
			return;
		}
		NGUITools.AttachChild(parent.gameObject, instance.gameObject);
	}

	/// <summary>
	/// Only forwards the text to OnNewPopNoticeEvent; with no subscriber nothing happens.
	/// </summary>
	public void ShowPopNotice(string text)
	{
		if (OnNewPopNoticeEvent != null)
		{
			OnNewPopNoticeEvent(text);
		}
	}

	/// <summary>
	/// Only raises CancelDelayShowPopEvent; with no subscriber nothing happens.
	/// </summary>
	public void CancelDelayShowPop()
	{
		if (CancelDelayShowPopEvent != null)
		{
			CancelDelayShowPopEvent();
		}
	}
}
