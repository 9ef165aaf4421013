/*
 * Lists every configured gang activity as a GangActivityInstance and keeps the entries current
 * from gang and activity manager events. Awake builds one instance per config entry, using the
 * template as the first item and cloning it under the grid for the rest, so the list follows the
 * config dictionary's enumeration order. Every manager event handler returns early while the panel
 * is closed, and opening the panel refreshes all entries. Single-activity events find their entry
 * by activity id, while open results and finished activities show as tips or a dialog.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(OpenClosePanel))]
public class GangActivityPanel : MonoBehaviour {

	public UIButton closeBtn;
	
	public UIGrid grid;
    public UIScrollView scrollView;
	public GangActivityInstance template_instance;

	OpenClosePanel _selfOpenClosePanel;
	List<GangActivityInstance> _activityList = new List<GangActivityInstance>();

	void Awake() {
		// A missing binding stops Awake before any subscription and before the list is built.
		if (closeBtn == null || grid == null || scrollView == null || template_instance == null) {
			if (Global.DEBUG) {
				Debug.LogError("Bind Error: bind objects can not be null.");
			}
			return;
		}

		_selfOpenClosePanel = GetComponent<OpenClosePanel>();
		_selfOpenClosePanel.OnOpenStartEvent += OnOpenPanelStart;

		GangActivityMgr gangActivityMgr = Singleton<GameManager>.Instance.GangActivityMgr;
		gangActivityMgr.OnSingleGangActivityUpdateEvent += UpdateSingleActivity;
		gangActivityMgr.OnAllGangActivitiesUpdateEvent += UpdateAllActivities;
		gangActivityMgr.OnGangActivityCloseTimeTickEvent += OnCloseTimeTick;

		gangActivityMgr.OnGangActivityFinishedEvent += OnActivityFinished;
		GangManager gangMgr = Singleton<GameManager>.Instance.GangMgr;
		gangMgr.OnOpenActivityResultEvent += OnOpenActivityResult;
		
		// Active point changes refresh every entry, because HasEnoughActiveToOpen decides each
		// open-condition color.
		gangMgr.OnGangActivePointsChangeEvent += UpdateAllActivities;


		EventDelegate.Add(closeBtn.onClick, OnCloseClick);

		// The template itself becomes the first list entry, so InitAllActivities reuses it for the
		// first config instead of cloning it.
		_activityList.Add(template_instance);
		InitAllActivities();
	}

	void OnDestroy() {
		if (_selfOpenClosePanel != null) {
			_selfOpenClosePanel.OnOpenStartEvent -= OnOpenPanelStart;
		}
		
		GameManager gameMgr = Singleton<GameManager>.Instance;
		if (gameMgr != null) {
			GangActivityMgr gangActivityMgr = Singleton<GameManager>.Instance.GangActivityMgr;
			gangActivityMgr.OnSingleGangActivityUpdateEvent -= UpdateSingleActivity;
			gangActivityMgr.OnAllGangActivitiesUpdateEvent -= UpdateAllActivities;
			gangActivityMgr.OnGangActivityCloseTimeTickEvent -= OnCloseTimeTick;
			gangActivityMgr.OnGangActivityFinishedEvent -= OnActivityFinished;
			gameMgr.GangMgr.OnOpenActivityResultEvent -= OnOpenActivityResult;
			
			gameMgr.GangMgr.OnGangActivePointsChangeEvent -= UpdateAllActivities;
		}
	}

	void OnOpenPanelStart(object param) {
		// Marks the gang instance system as the current one before refreshing the entries.
		MainSceneUIManager.SetCurSystem(SystemType.GangInstance);
		UpdateAllActivities();
	}
	
	void OnCloseClick() {
		_selfOpenClosePanel.ClosePanel();
	}

	void OnOpenActivityResult(GangOperationResult result)
	{
		if (!_selfOpenClosePanel.IsOpened) {
			return;
		}

		switch(result)
		{
		case GangOperationResult.Success:
			Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(4602));
			break;

		case GangOperationResult.NoLimit:
			Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(4603));
			break;

		case GangOperationResult.SystemError:
			Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(4616));
			break;

		case GangOperationResult.InvalidParam:
			Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(4617));
			break;

		case GangOperationResult.ActivityAreadyOpen:
			Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(4618));
			break;

		case GangOperationResult.ActiveNotEnough:
			Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(4622));
			break;

		case GangOperationResult.ViceCaptainJoinTimeNotEnough:
			Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(2552));
			break;
		}
	}

	void UpdateAllActivities() {
		if (!_selfOpenClosePanel.IsOpened) {
			return;
		}

		for (int i = 0; i < _activityList.Count; ++i) {
			_activityList[i].UpdateActivity();
		}
	}

	/// <summary>
	/// A linear search by activity id; it returns -1 when no entry matches.
	/// </summary>
	int GetIndexOfInstanceByID(int id)
	{
		for (int iter = 0; iter < _activityList.Count; iter++)
		{
			GangActivityInstance activity = _activityList[iter];

			if (id == activity.ActivityId)
			{
				return iter;
			}
		}

		return -1;
	}

	void InitAllActivities() {
		GangInstanceConfigs configs = Singleton<ConfigManager>.Instance.GangInstancesConfig;

		int iter = 0;
		GangActivityInstance curInstance;
		foreach (KeyValuePair<int, GangInstanceConfig> kvp in configs.Configs) {
			int activityId = kvp.Key;
			GangInstanceConfig config = kvp.Value;

			// Existing instances are reused first, and only configs beyond the list count get a
			// clone; for example, with 4 configs the template serves the first and three clones
			// are made.
			if (iter < _activityList.Count)
			{
				curInstance = _activityList[iter];
			}
			else
			{
				curInstance = Object.Instantiate(template_instance) as GangActivityInstance;
				curInstance.transform.parent = grid.transform;
				// Assigning transform.parent keeps world scale, so localScale is copied from the
				// template afterwards to match it under the grid.
				curInstance.transform.localScale = template_instance.transform.localScale;
				_activityList.Add(curInstance);
			}

			++iter;

			// The GameObject is named after its activity id.
			curInstance.name = activityId.ToString();
			curInstance.InitActivity(config);
		}

		// Grid layout and scroll position are reset once, after all entries exist.
		grid.Reposition();

		scrollView.ResetPosition();
	}
	
	void OnCloseTimeTick(int id) {
		if (!_selfOpenClosePanel.IsOpened) {
			return;
		}

		// This holds a list index, not an activity id.
		int activityId = GetIndexOfInstanceByID(id);
		_activityList[activityId].UpdateActivityCloseTime();
	}

	void UpdateSingleActivity(int activityId) {
		if (!_selfOpenClosePanel.IsOpened) {
			return;
		}

		int index = GetIndexOfInstanceByID(activityId);
		_activityList[index].UpdateActivity();
	}

	void OnActivityFinished(int activityId) {
		if (!_selfOpenClosePanel.IsOpened) {
			return;
		}

		GangInstanceConfig gangInstanceConfig =
			Singleton<ConfigManager>.Instance.GangInstancesConfig.GetConfigById(activityId);

		// The dialog names the finished activity from its config, and its entry is then refreshed
		// through UpdateSingleActivity.
		Singleton<AlertMgr>.Instance.OpenYesPanel(
			string.Format(LanUtil.GetLanStr(4714), LanUtil.GetLanStr(gangInstanceConfig.Name)));

		UpdateSingleActivity(activityId);
	}
}
