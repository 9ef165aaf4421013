/*
 * Shows one exchange entry: name, description, reward and cost rows, a remaining-times text and a
 * state label. The exchange button is enabled only when RewardState is Reached. UpdateInfo derives
 * _costSoulCount from the need list, and OnExchange uses it to choose between requesting the
 * reward at once or after a yes/no confirmation. Before either path, OnExchange fetches the CampVo
 * again from CampMgr by the stored keys. It stops with a tip if GetFullItemAfterReward reports an
 * item.
 */
using System.Collections.Generic;

using UnityEngine;

public class CampExchangeVoItem : CampBaseItem
{
    public UILabel labelCampName;
    public UILabel labelCampDescribe;
    public UIButton btnExchange;
    public UILabel labelTimesLeft;
    public UILabel labelState;
    public CampRewardItem reward;
    public CampRewardItem needItem;

    private int _costSoulCount;

    void Awake()
    {
        if (labelCampName == null || labelCampDescribe == null || btnExchange == null || labelTimesLeft == null || labelState == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("CampExchangeVoItem component not bind!");
            }
        }

        EventDelegate.Add(btnExchange.onClick, OnExchange);
    }

    public override void Init(CampVo campVo)
    {
        _id = campVo.Id;
        _mainGroup = campVo.MainGroup;
        _group = campVo.SubGroup;
        labelCampName.text = campVo.Name;
        labelCampDescribe.text = campVo.Describe;
        UpdateInfo(campVo);
    }

    public override void UpdateInfo(CampVo campVo)
    {
        // This is reset before the scan, so an entry whose need list has no ItemId 4 counts as
        // zero cost.
        _costSoulCount = 0;

        List<CampBaseReward> needList = campVo.GetNeedItemList();
        for (int i = 0; i < needList.Count; i++)
        {
            ItemInfo item = needList[i].ItemInfo;
            // Only the first need entry with ItemId 4 is used; its count goes into the
            // confirmation text.
            if (item.ItemId == 4)
            {
                _costSoulCount = item.ItemCount;
                break;
            }
        }

        bool canExchange = campVo.RewardState == CampRewardState.Reached;
        btnExchange.isEnabled = canExchange;

        bool hasSoul = _costSoulCount > 0;
        string timesTip = hasSoul ? LanUtil.GetLanStr(129525) : LanUtil.GetLanStr(129505);
        // A negative LeftRewardTimes formats the times text with a fixed string instead of a
        // number, so -1 is never shown as "-1".
        if (campVo.LeftRewardTimes < 0)
        {
            labelTimesLeft.text = string.Format(timesTip, LanUtil.GetLanStr(2201));
            labelState.text = hasSoul ? LanUtil.GetLanStr(129524) : LanUtil.GetLanStr(3937);
        }
        else
        {
            labelTimesLeft.text = string.Format(timesTip, campVo.LeftRewardTimes);
            // The two branches use separate string sets depending on whether an ItemId 4 cost
            // exists; in each, zero remaining times picks a different state string.
            if (hasSoul)
            {
                labelState.text = campVo.LeftRewardTimes > 0 ? LanUtil.GetLanStr(129524) : LanUtil.GetLanStr(129526);
            }
            else
            {
                labelState.text = campVo.LeftRewardTimes > 0 ? LanUtil.GetLanStr(3937) : LanUtil.GetLanStr(129507);
            }
        }

        if (reward != null)
        {
            reward.Init(campVo.GetRewardItemList(), false);
        }
        if (needItem != null)
        {
            // The second argument is true only when no ItemId 4 cost was found.
            needItem.Init(campVo.GetNeedItemList(), _costSoulCount == 0);
        }
    }

    void OnExchange()
    {
        CampMgr campMgr = Singleton<GameManager>.Instance.CampMgr;
        CampVo vo = campMgr.GetCampVo(_id, _mainGroup, _group);

        // The check reads CampMgr's current CampVo rather than the one last passed to UpdateInfo.
        ItemInfo fullItem = CampMgr.GetFullItemAfterReward(vo.GetRewardItemList());
        if (fullItem != null)
        {
            ItemConfig itemCfg = Singleton<ConfigManager>.Instance.Item.GetConfigById(fullItem.ItemId);
            string prompt = string.Format(LanUtil.GetLanStr(129381), LanUtil.GetLanStr(itemCfg.ItemName));
            Singleton<AlertMgr>.Instance.OpenSimpleTips(prompt);
            return;
        }

        if (_costSoulCount > 0)
        {
            Singleton<AlertMgr>.Instance.OpenYesOrNoPanel(string.Format(LanUtil.GetLanStr(129519), _costSoulCount), CallBack);
        }
        else
        {
            GetReward();
        }
    }

    void CallBack(bool yesOrNo)
    {
        if (!yesOrNo) { return; }
        GetReward();
    }

    void GetReward()
    {
        CampMgr campMgr = Singleton<GameManager>.Instance.CampMgr;
        campMgr.ReqGetReward(_id, _mainGroup, _group);
    }
}
