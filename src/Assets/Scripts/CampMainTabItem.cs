/*
 * Represents one first-level tab. InitEx fills the name, time range, icon and reward markers from
 * a BaseCampVo. The tab's CustomButton forwards clicks through Select to SelectEvent with the
 * stored main group. The index given at Init decides highlight styling: index 0 starts lit and is
 * selected without the back-light flag. UpdateRewardStatus asks BaseCampMgr whether the group's
 * rewards can be claimed or are all claimed.
 */
using UnityEngine;

public class CampMainTabItem : MonoBehaviour
{
    public CustomButton select;
    public UISprite iconSpr;
    public UILabel nameLab;
    public UILabel timeLab;
    public GameObject canGetReward;
    public GameObject imgGetted;

    public event Callback<int> SelectEvent;

    private bool _canGetReward;
    private int _mainGroup;
    private int _index;

    public int MainGroup { get { return _mainGroup; } }
    public bool IsSelect
    {
        get { return select.GetValue(); }
        set
        {
            // Only the first tab (index 0) passes false as the second SetValue argument.
            bool isShowBackLight = _index == 0 ? false : true;
            select.SetValue(value, isShowBackLight);
        }
    }
    public bool CanGetReward { get { return _canGetReward; } }

    void Awake()
    {
        // With missing bindings the subscription is skipped, so clicks on this tab raise no
        // SelectEvent.
        if (this.name == null || select == null || canGetReward == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("CampMainTabItem component not bind!");
            }
            return;
        }

        select.SelectEvent +=  Select;
    }

    void OnDestroy()
    {
        if (select != null)
        {
            select.SelectEvent -=  Select;
        }
    }

    private void InitEx(int mainGroup, string mainTab, int index, int startT, int overT, string tabImg)
    {
        _index = index;
        // _index is assigned before IsSelect because the setter reads it.
        IsSelect = false;
        _mainGroup = mainGroup;
        if (nameLab != null)
        {
            nameLab.text = mainTab;
        }
        // StartTime 0 shows a single fixed string; otherwise the range uses GetTimeFormat, not the
        // GetTimeFormat1 used by the panels.
        if (startT == 0)
        {
            if (timeLab != null)
            {
                timeLab.text = LanUtil.GetLanStr(129502);
            }
        }
        else
        {
            string start = StringBuilderExtension.GetTimeFormat(startT);
            string end = StringBuilderExtension.GetTimeFormat(overT);
            if (timeLab != null)
            {
                timeLab.text = string.Format(LanUtil.GetLanStr(129504), start, end);
            }
        }
        if (iconSpr != null)
        {
            iconSpr.spriteName = tabImg;
            // MakePixelPerfect resizes the sprite to the new image's native size.
            iconSpr.MakePixelPerfect();

        }
        if (gameObject.transform.GetComponent<ShowCustomButton>() != null)
        {
            if (_index == 0)
            {
                gameObject.transform.GetComponent<ShowCustomButton>().ShowLight();
            }
            else
            {
                gameObject.transform.GetComponent<ShowCustomButton>().BackLight();
            }
        }

        UpdateRewardStatus();
    }

    public void Init(BaseCampVo campVo, int index)
    {
        InitEx(campVo.MainGroup, campVo.MainTab, index, campVo.StartTime, campVo.OverTime, campVo.TabImg);
    }

    void Select()
    {
        if (gameObject.transform.GetComponent<ShowCustomButton>() != null)
        {
            gameObject.transform.GetComponent<ShowCustomButton>().ShowLight();
        }
        if (SelectEvent != null)
        {
            SelectEvent(_mainGroup);
        }
    }

    public void UpdateRewardStatus()
    {
        CampMgr campMgr = Singleton<GameManager>.Instance.CampMgr;
        BaseCampMgr baseCampMgr = Singleton<GameManager>.Instance.BaseCampMgr;
        bool canGet = baseCampMgr.CanGetReward(_mainGroup, 0);
        canGetReward.SetActive(canGet);
        if (imgGetted != null)
        {
            imgGetted.SetActive(baseCampMgr.IsGetAllRewardByMainGroupId(_mainGroup));
        }
    }
}
