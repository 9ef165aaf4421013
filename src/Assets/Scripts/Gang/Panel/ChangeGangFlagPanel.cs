/*
 * Flag picker panel. On each open it grows a pool of flag items, cloned from a hidden template, to
 * the length of the GangIcon resource list. It then inits each item with its resource id and
 * repositions the grid. Picking a flag forwards its id through GangFlagChangedEvent and then
 * closes the panel.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 选择帮旗：列出帮旗图标(资源配置 GangIcon)，点一个帮旗发出 GangFlagChangedEvent(帮旗 id) 并关闭
/// </summary>
[RequireComponent(typeof(OpenClosePanel))]
public class ChangeGangFlagPanel : MonoBehaviour {

	public GangFlagInfo template_flag;
	public UIGrid grid;

	public event Callback<int> GangFlagChangedEvent;

	OpenClosePanel _selfOpenClosePanel;
	List<GangFlagInfo> _flagList = new List<GangFlagInfo>();

	void Awake() {
		_selfOpenClosePanel = GetComponent<OpenClosePanel>();
		_selfOpenClosePanel.OnOpenStartEvent += OnPanelStartOpen;
		// The template is hidden, and Instantiate copies that inactive state, so clones are
		// activated explicitly when shown.
		template_flag.gameObject.SetActive(false);
	}

	void OnDestroy() {
		if (_selfOpenClosePanel != null) {
			_selfOpenClosePanel.OnOpenStartEvent -= OnPanelStartOpen;
		}
	}

	void OnPanelStartOpen(object param) {
		List<ResourceConfig.Resource> flags = ResourceConfig.GetResourceConfig(ResourceConfig.ResourceType.GangIcon).configList;
		// Starting at the pool size means only missing items are created. For example, with 3
		// pooled and 5 flags, 2 are added. Each handler is therefore subscribed only once.
		for (int i = _flagList.Count; i < flags.Count; i++) {
			GangFlagInfo flag = Instantiate<GangFlagInfo>(template_flag);
			flag.transform.parent = grid.transform;
			flag.SelectFlagEvent += OnSelectFlag;
			_flagList.Add(flag);
		}
		for (int i = 0; i < flags.Count; i++) {
			_flagList[i].gameObject.SetActive(true);
			_flagList[i].Init(flags[i].id);
		}
		grid.Reposition();
	}

	void OnSelectFlag(int flagId) {
		if (GangFlagChangedEvent != null) {
			GangFlagChangedEvent(flagId);
		}
		_selfOpenClosePanel.ClosePanel();
	}
}
