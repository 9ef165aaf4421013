/*
 * Sub tab button fed from a CampVoExtend row: Init shows it and copies the row's group ids, panel
 * type and label, and Clear hides it and zeroes them. Clicks are forwarded as SelectEvent with the
 * main group, sub group and panel type. Its reward badge reads CampSpecialMgr.CanGetReward for the
 * stored pair of groups.
 */
using UnityEngine;

public class CampSpecialSubTabItem : MonoBehaviour
{
    public event Callback<int, int, CampSubPanelType> SelectEvent;

    public UILabel labelName;
    public CustomButton select;
    public GameObject rewardNoticeRoot;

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
        // The button's select event is the only input path; OnDestroy removes the handler again.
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

    public void Init(CampVoExtend campVo)
    {
        this.gameObject.SetActive(true);
        // Deselected before new data, so a reused item never keeps an earlier highlight.
        IsSelect = false;

        _groupId         = campVo.SubGroup;
        _mainGroup         = campVo.MainGroup;
        _campSubPanelType = campVo.CampSubPanelType;
        labelName.text   = campVo.SubTab;
        UpdateRewardState();
    }

    private void Select()
    {
        // Cleared items keep type None, so clicks on them raise nothing.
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
        CampSpecialMgr mgr = Singleton<GameManager>.Instance.CampSpecialMgr;
        bool isNotice = mgr.CanGetReward(_mainGroup, _groupId);
        rewardNoticeRoot.SetActive(isNotice);
    }
}
