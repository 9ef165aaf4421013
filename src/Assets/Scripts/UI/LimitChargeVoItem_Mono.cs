/*
 * Fills one row of the limited-exchange list from a CampVoExtend: original and current price,
 * discount, server-wide and personal exchange counts, rewards and an optional link group. Init
 * stores the entry's id and group keys. OnExchange uses those keys to fetch the current entry from
 * CampSpecialMgr before asking for confirmation, and a confirmed answer sends the exchange
 * request.
 */
using System;
using UnityEngine;

public class LimitChargeVoItem : CampBaseItem
{
    public UILabel prePriceLab;
    public UILabel nowPriceLab;
    public UILabel discountLab;
    public UILabel desLab;
    public UIButton btnExchange;
    public UILabel serverTimesLab;
    public UILabel personTimesLab;
    public CampRewardItem reward;
    public CampLinkGroup linkGroup;


    private void Awake()
    {
        if (prePriceLab == null ||
            nowPriceLab == null ||
            discountLab == null ||
            btnExchange == null ||
            serverTimesLab == null ||
            personTimesLab == null ||
            reward == null ||
            desLab == null
            )
        {
            if (Global.DEBUG)
            {
                Debug.LogError("LimitChargeVoItem component not bind!");
            }
        }

        EventDelegate.Add(btnExchange.onClick, OnExchange);
    }


    private void OnDestroy()
    {
    }


    public override void Init(CampVoExtend campVo)
    {
        _id = campVo.Id;
        _mainGroup = campVo.MainGroup;
        _group = campVo.SubGroup;

        UpdateInfo(campVo);
    }


    public override void UpdateInfo(CampVoExtend campVo)
    {
        //计算折扣
        int ext3 = 1;           //Ext3 原价
        // When Ext3 is empty the divisor defaults to 1, so the ratio is just the current price.
        if (!string.IsNullOrEmpty(campVo.Ext3))
        {
            ext3 = int.Parse(campVo.Ext3);
        }

        // The current price is the count of the first needed item.
        int now = campVo.GetNeedItemList()[0].ItemInfo.ItemCount;

        // The ratio is rounded to one decimal: a price of 80 out of 100 gives 0.8, and 1 - val,
        // about 0.2, is passed to format 101439.
        double val = Math.Round((double)now / ext3, 1);

        prePriceLab.text = ext3.ToString();
        nowPriceLab.text = now.ToString();

        string discount = string.Format(LanUtil.GetLanStr(101439), 1 - val);
        discountLab.text = string.Format(LanUtil.GetLanStr(101299), discount);

        // The exchange button is enabled only in the Reached state. The link group, which may be
        // unassigned, is shown only in the Not_reach state.
        bool isReached = campVo.RewardState == CampRewardState.Reached;

        if (linkGroup != null)
        {
            if (campVo.RewardState == CampRewardState.Not_reach)
            {
                linkGroup.gameObject.SetActive(true);
                linkGroup.Init(campVo.TargetSystem);
            }
            else
            {
                linkGroup.gameObject.SetActive(false);
            }
        }

        // Ext1 and Ext2 fill the server-wide count text 101300; the personal text shows
        // LeftRewardTimes out of TotalRewardTimes.
        serverTimesLab.text = string.Format(LanUtil.GetLanStr(101300), campVo.Ext1, campVo.Ext2);
        personTimesLab.text = string.Format(LanUtil.GetLanStr(101301), campVo.LeftRewardTimes, campVo.TotalRewardTimes);

        btnExchange.isEnabled = isReached;

        reward.Init(campVo.GetRewardItemList(), false);

        // The description label is visible only for RechargeLimit entries.
        bool showDes = campVo.Type == CampTypeExtend.RechargeLimit;
        desLab.gameObject.SetActive(showDes);
        if (showDes)
        {
            desLab.text = campVo.Name;
        }
        desLab.text = campVo.Name;

    }


    /// <summary>
    /// Looks the entry up again by its stored keys. A null result shows the expiration alert 101311
    /// instead of the confirmation.
    /// </summary>
    private void OnExchange()
    {
        CampSpecialMgr campSpecialMgr = Singleton<GameManager>.Instance.CampSpecialMgr;
        CampVoExtend campVo = campSpecialMgr.GetCampVo(_id, _mainGroup, _group);

        if (campVo == null)
        {
            Singleton<AlertMgr>.Instance.OpenYesPanel(LanUtil.GetLanStr(101311));
            return;
        }
        int needCount = campVo.GetNeedItemList()[0].ItemInfo.ItemCount;
        string tipsStr = string.Format(LanUtil.GetLanStr(101302), needCount);
        Singleton<AlertMgr>.Instance.OpenYesOrNoPanel(tipsStr, ReqExchangeItem, null, null, true);
    }


    /// <summary>
    /// Confirmation callback; only a true answer sends ReqExchange for this row's Id.
    /// </summary>
    private void ReqExchangeItem(bool yesOrNo)
    {
        if(yesOrNo)
        {
            CampSpecialMgr campSpecialMgr = Singleton<GameManager>.Instance.CampSpecialMgr;

            campSpecialMgr.ReqExchange(Id);
        }
    }
}
