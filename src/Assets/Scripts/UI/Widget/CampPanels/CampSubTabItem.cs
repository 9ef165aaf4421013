/*
 * Sub tab button for any BaseCampVo row. Init shows it and stores the row's sub group, main group,
 * panel type and label, and Clear hides it and zeroes them. Clicks raise SelectEvent unless the
 * type is None. Its badges come from BaseCampMgr: a reward notice when CanGetReward holds, and the
 * optional imgGetted marker when IsSubGetAllReward holds.
 */
using UnityEngine;

public class CampSubTabItem : MonoBehaviour
{
    public event Callback<int, int, CampSubPanelType> SelectEvent;

    public UILabel labelName;
    public CustomButton select;
    public GameObject rewardNoticeRoot;
    public GameObject imgGetted;

    private int _groupId;
    private int _mainGroup;
    private CampSubPanelType _campSubPanelType;

    void Awake()
    {
        if (labelName == null || select == null || rewardNoticeRoot == null)
        {
            if (Global.DEBUG)
                Debug.LogError("CampSubTabItem component not bind!");
        }
        select.SelectEvent += Select;
    }

    void OnDestroy()
    {
        if (select != null)
        {
            select.SelectEvent -= Select;
        }
    }

    public void Clear()
    {
        _groupId = 0;
        _mainGroup = 0;
        _campSubPanelType = CampSubPanelType.None;
        this.gameObject.SetActive(false);
    }

    public void Init(BaseCampVo campVo)
    {
        InitEx(campVo.SubGroup, campVo.MainGroup, campVo.CampSubPanelType, campVo.SubTab);
    }

    private void InitEx(int subGroup, int mainGroup, CampSubPanelType campSubPanelType, string subTab)
    {
        this.gameObject.SetActive(true);
        // Reset to unselected before new data, so a reused item carries no earlier highlight;
        // CampSubTab selects one item afterwards.
        IsSelect = false;

        _groupId         = subGroup;
        _mainGroup         = mainGroup;
        _campSubPanelType = campSubPanelType;
        labelName.text   = subTab;
        UpdateRewardState();
    }

    private void Select()
    {
        // A cleared item keeps None, so clicking it does nothing.
        if (_campSubPanelType == CampSubPanelType.None)
            return;

        if (SelectEvent != null)
            SelectEvent(_mainGroup, _groupId, _campSubPanelType);
    }

    public CampSubPanelType PanelType
    {
        get { return _campSubPanelType; }
    }

    public int Group
    {
        get { return _groupId; }
    }

    public bool IsSelect
    {
        get { return select.GetValue(); }
        set { select.SetValue(value, true); }
    }

    public void UpdateRewardState()
    {
        BaseCampMgr mgr = Singleton<GameManager>.Instance.BaseCampMgr;
        bool isNotice = mgr.CanGetReward(_mainGroup, _groupId);
        rewardNoticeRoot.SetActive(isNotice);

        // imgGetted is optional and skipped when unassigned, unlike rewardNoticeRoot.
        if(imgGetted != null) imgGetted.SetActive(mgr.IsSubGetAllReward(_mainGroup, _groupId));
    }
}
