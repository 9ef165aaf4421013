/*
 * Fills one entry of the recharge shop from a commodity record and sends the purchase request when
 * its button is pressed. SetCommodityInfo stores the commodity type and id in fields. It then
 * calls one of four per-type setters, which switch the validity, soul, multiplier and hint widgets
 * on or off. After that it shows either the price or the sold-out state, depending on the purchase
 * limit. OnPurchase (hooked to the button in Awake) and OnClickItem later read the stored type and
 * id, so SetCommodityInfo must run before any click or the request uses id 0.
 */
using System.Collections.Generic;
using UnityEngine;

public class RechargeItemIconInfo : MonoBehaviour
{
    public ItemIconInfo itemIcon;
    public GameObject privilegedLabel;
    public UILabel labelPrivilegedContent;
    public IconController price;
    public UILabel labelCommdity;
    public GameObject checkReward;
    public GameObject hintCon;
    public GameObject validity;
    public UILabel labelValidity;
    public GameObject soul;
    public UILabel labelSoul;
    public UILabel labelSoulAdd;
    public UILabel labelMultiple;
    public GameObject multipleRoot;
    public UIButton btnPurchase;
    public GameObject spriteSoldout;
    public int moneyIconId;
    
    int _commodityId;
    CommodityType _commodityType;


    public event Callback<int> OnPurchaseEvent;

    private void Awake()
    {
        // Missing bindings are only logged, and only when Global.DEBUG is set; nothing is disabled
        // and execution goes on.
        if (itemIcon == null || privilegedLabel == null || labelPrivilegedContent == null || price == null || labelCommdity == null ||
            checkReward == null || hintCon == null || validity == null || labelValidity == null || labelMultiple == null || 
            multipleRoot == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("RechargeItemIconInfo component not bind!");
            }
        }

        // btnPurchase is optional: every other use of it goes through the null-checked helpers at
        // the bottom of the class.
        if (btnPurchase != null)
        {
            EventDelegate.Add(btnPurchase.onClick, OnPurchase);
        }
    }
    private void OnDestroy()
    {
    }

    public void SetCommodityInfo(RechargeBaseInfo commodityInfo)
    {
        _commodityType = (CommodityType)commodityInfo.CommodityType;
        _commodityId = commodityInfo.CommodityId;
        
        // Index 0 is read without a count check, so every commodity needs at least one
        // description; the Normal branch may overwrite this text.
        List<int> descriptsList = commodityInfo.GetLabelDescription();
        labelPrivilegedContent.text = LanUtil.GetLanStr(descriptsList[0]);
        // A type outside these four skips per-type setup and keeps the widget states left from
        // earlier calls.
        if (_commodityType == CommodityType.MonthCard)
        {
            SetMonthCardInfo();
        }
        else if(_commodityType == CommodityType.Privilege)
        {
            SetPrivilegeCardInfo();
        }
        else if (_commodityType == CommodityType.PermanentMonthCard)
        {
            SetPermanentMonthCardInfo();
        }
        else if (_commodityType == CommodityType.Normal)
        {
            SetNormalCommodityInfo();
        }

        itemIcon.SetItemEx(commodityInfo.ItemID);
        //魂力价格
        bool exceedCount = Singleton<GameManager>.Instance.RechargeMgr.IsExceedMaxPurchaseCount(commodityInfo.CommodityId);
        bool visible = !exceedCount;
        price.gameObject.SetActive(visible);
        SetSoldoutActive(!visible);
        if (visible)
        {
            RechargePrice rechargePrice = commodityInfo.CommodityPrice;
            // PriceType 1 uses string 6545 and this component's moneyIconId; any other price type
            // passes string 6516 and icon id 0.
            bool isSoul = rechargePrice.PriceType == 1;
            string str = isSoul ? LanUtil.GetLanStr(6545) : LanUtil.GetLanStr(6516);
            int moneyIconId2 = isSoul ? moneyIconId : 0;
            price.SetIconEx(rechargePrice.PriceType, RechargeMgr.GetPriceCount(rechargePrice), str, moneyIconId2);
        }
        checkReward.SetActive(!visible);

        // This runs after the per-type setters, so it decides the button's final visibility and
        // overrides their SetBtnPurchaseActive calls.
        SetBtnPurchaseActive(visible);
        // If no item config matches, labelCommdity keeps its previous text.
        ItemConfig ic = Singleton<ConfigManager>.Instance.Item.GetConfigById(commodityInfo.ItemID);
        if (ic != null)
        {
            labelCommdity.text = LanUtil.GetLanStr(ic.ItemName);
        }
    }
    void SetMonthCardInfo()
    {
        MonthCard card = Singleton<GameManager>.Instance.MonthCardMgr.GetMonthCard(MonthCard.MonthCardType.Normal);
        validity.SetActive(card.Validity > 0);
        SetBtnPurchaseActive(true);
        hintCon.SetActive(false);
        // The displayed days are capped at the ceiling from global setting 1: for example, 40 days
        // left with a ceiling of 30 shows 30. OnPurchase uses the same ceiling to refuse a
        // purchase.
        int maxLeftDay = Singleton<ConfigManager>.Instance.GlobalSetting.GetConfigById(1).MonthCardCeiling;
        int leftDay = card.LeftDay;
        if (leftDay >= maxLeftDay)
        {
            leftDay = maxLeftDay;
        }
        labelValidity.text = string.Format(LanUtil.GetLanStr(6517), leftDay);
        soul.gameObject.SetActive(false);
        multipleRoot.SetActive(false);
        // For the normal month card the button stays enabled whatever the card's expiry state.
        SetBtnPurchaseEnable(true);
    }

    void SetPrivilegeCardInfo()
    {
        MonthCard card = Singleton<GameManager>.Instance.MonthCardMgr.GetMonthCard(MonthCard.MonthCardType.Privilege);
        validity.SetActive(card.Validity > 0);
        SetBtnPurchaseActive(true);
        hintCon.SetActive(false);
        int maxLeftDay = Singleton<ConfigManager>.Instance.GlobalSetting.GetConfigById(1).PrivilegeCardCeiling;
        int leftDay = card.LeftDay;
        if (leftDay >= maxLeftDay)
        {
            leftDay = maxLeftDay;
        }
        labelValidity.text = string.Format(LanUtil.GetLanStr(6517), leftDay);
        soul.gameObject.SetActive(false);
        multipleRoot.SetActive(false);
        // This differs from the month card only in the ceiling field and in disabling the button
        // when the card reports IsExpiry.
        SetBtnPurchaseEnable(!card.IsExpiry);
    }

    void SetPermanentMonthCardInfo()
    {
        // The card is looked up by commodity id, not by card type, and the button is shown only
        // before the first purchase.
        MonthCard card = Singleton<GameManager>.Instance.MonthCardMgr.GetMonthCard(_commodityId);
            validity.SetActive(false);
            SetBtnPurchaseActive(card.PurchasedTimes == 0);
        hintCon.SetActive(false);
        soul.gameObject.SetActive(false);
        multipleRoot.SetActive(false);
        SetBtnPurchaseEnable(!card.IsExpiry);
    }

    void SetNormalCommodityInfo()
    {
        validity.SetActive(false);

        RechargeMgr rm = Singleton<GameManager>.Instance.RechargeMgr;
        
        NormalCommodity commodity = rm.GetNormalCommodity(_commodityId);
        RechargeBaseInfo baseInfo = commodity.CommodityBaseInfo;
        // The privileged badge needs both DisplayLabel == 1 and a commodity that is not expired.
        bool displayLabel = baseInfo.DisplayLabel == 1 && !commodity.IsExpiry;
        privilegedLabel.SetActive(displayLabel);

        List<int> descriptsList = baseInfo.GetLabelDescription();
        int labelDescription = descriptsList[0];

        // For limited stock the remaining count fills the format: a Count of 5 with 2 purchased
        // shows 3.
        if (baseInfo.Count > 0)   // 限量
        {
            int leftCount = baseInfo.Count - commodity.PurchasedTimes;
            labelPrivilegedContent.text = string.Format(LanUtil.GetLanStr(labelDescription), leftCount);
        }
        else
        {
            // With a first-purchase multiplier, entry 0 is used before the first purchase and
            // entry 1 after it. A list shorter than two only logs a warning and keeps entry 0.
            if (baseInfo.FirstMultiple > 1)
            {
                if (descriptsList.Count < 2)
                {
                    if (Global.DEBUG)
                    {
                        Debug.LogWarning("Error Description Length!");
                    }
                }
                else
                {
                    labelDescription = commodity.PurchasedTimes == 0 ? descriptsList[0] : descriptsList[1];
                }
            }

            labelPrivilegedContent.text = LanUtil.GetLanStr(labelDescription);
        }
        hintCon.SetActive(false);

        int baseReward = 0;
        List<ItemInfo>itemInfoList = commodity.CommodityBaseInfo.GetBaseReward();
        int itembaseCount = itemInfoList.Count > 0 ? itemInfoList[0].ItemCount : 0;
        List <ItemInfo>extraRewarditemInfos = commodity.CommodityBaseInfo.GetExtraReward();
        // The first purchase multiplies the base count by FirstMultiple, and the result is then
        // scaled by BaseRewardRatio and rounded. Example: base 60, FirstMultiple 2, ratio 1.5
        // gives 120 × 1.5 = 180. Other info types leave baseReward at 0, which hides the soul
        // widget.
        if (baseInfo.InfoType == 1 && baseInfo.PrivilegeType >0)    // 以该配置表作为基础奖励
        {
            baseReward = commodity.PurchasedTimes == 0
                ? itembaseCount * baseInfo.FirstMultiple
                : itembaseCount;
            int realReward =Mathf.RoundToInt(baseReward * commodity.BaseRewardRatio);
            baseReward = realReward;
        }

        
        if (baseReward > 0)
        {
            // The bonus is what exceeds the base count (180 − 60 = 120). The first extra reward
            // item's count is added to it, so an extra item of 10 shows 130. labelSoul itself
            // shows only the base count.
            int extraReward =  baseReward - itembaseCount;
            soul.gameObject.SetActive(true);
            labelSoul.text = string.Format(LanUtil.GetLanStr(6516), itembaseCount);
            if (labelSoulAdd != null)
            {
                if (extraReward > 0 || extraRewarditemInfos.Count > 0)
                {
                    labelSoulAdd.gameObject.SetActive(true);
                    if (extraRewarditemInfos.Count > 0)
                    {
                        int num = extraReward + extraRewarditemInfos[0].ItemCount;

                        labelSoulAdd.text = string.Format(LanUtil.GetLanStr(3406), num);
                    }
                    else
                    {
                        labelSoulAdd.text = string.Format(LanUtil.GetLanStr(3406), extraReward);
                    }
                }
                else
                {
                    labelSoulAdd.gameObject.SetActive(false);
                    // This is the only place labelSoul's position is set.
                    labelSoul.transform.localPosition = new Vector3(-9f, 5f, 0);
                }
            }
        }
        else
        {
            soul.gameObject.SetActive(false);
        }

        // The multiplier badge appears only for a ratio above 1, and the float ratio is passed
        // straight into format string 5910.
        if (commodity.BaseRewardRatio > 1f)
        {
            multipleRoot.SetActive(true);
            labelMultiple.text = string.Format(LanUtil.GetLanStr(5910), commodity.BaseRewardRatio);
        }
        else
        {
            multipleRoot.SetActive(false);
        }
        SetBtnPurchaseEnable(!commodity.IsExpiry);
    }
    /// <summary>
    /// Raises the event with the stored id; with no subscribers it does nothing.
    /// </summary>
    public void OnClickItem()
    {
        if (OnPurchaseEvent != null)
        {
            OnPurchaseEvent(_commodityId);
        }
    }

    public int CommodityId {get { return _commodityId; }}

    /// <summary>
    /// Local checks run first: a month or privilege card whose left days have already reached its
    /// ceiling shows a tip and sends no request. Otherwise RechargeMgr is asked, and three failure
    /// kinds get their own dialogs. Any other result shows nothing here.
    /// </summary>
    void OnPurchase()
    {
        bool res = true;
        AlertMgr am = Singleton<AlertMgr>.Instance;
        GameManager gm = Singleton<GameManager>.Instance;

        if (_commodityType == CommodityType.MonthCard)
        {
            int maxLeftDay = Singleton<ConfigManager>.Instance.GlobalSetting.GetConfigById(1).MonthCardCeiling;
            MonthCard card = gm.MonthCardMgr.GetMonthCard(MonthCard.MonthCardType.Normal);
            if (card.LeftDay >= maxLeftDay)
            {
                res = false;
                am.OpenSimpleTips(LanUtil.GetLanStr(6510), null);
            }
        }

        if (_commodityType == CommodityType.Privilege)
        {
            int maxLeftDay = Singleton<ConfigManager>.Instance.GlobalSetting.GetConfigById(1).PrivilegeCardCeiling;
            MonthCard card = gm.MonthCardMgr.GetMonthCard(MonthCard.MonthCardType.Privilege);
            if (card.LeftDay >= maxLeftDay)
            {
                res = false;
                am.OpenSimpleTips(LanUtil.GetLanStr(129370), null);
            }
        }

        if (res)
        {
            PurchaseFailedType failedType = gm.RechargeMgr.ReqPurchaseCommodity(_commodityId);
            if (failedType == PurchaseFailedType.RechargeNotOpen)
            {
                am.OpenSimpleTips(LanUtil.GetLanStr(2111), null);
            }
            else if (failedType == PurchaseFailedType.SoulNotEnough)
            {
                am.NoticeRechargeSoul();
            }
            else if (failedType == PurchaseFailedType.ForbiddenRecharge)
            {
                am.OpenYesPanel(LanUtil.GetLanStr(3982), null);
            }
        }
    }

    /// <summary>
    /// The button is enabled only when the reported state is Finish; every other state disables it.
    /// </summary>
    void OnPurchaseState(int commodityId, ApplePurchaseState state)
    {
        SetBtnPurchaseEnable(state == ApplePurchaseState.Finish);
    }
    void SetBtnPurchaseEnable(bool enable)
    {
        if (btnPurchase != null)
        {
            btnPurchase.isEnabled = enable;
        }
    }
    void SetBtnPurchaseActive(bool active)
    {
        if (btnPurchase != null)
        {
            btnPurchase.gameObject.SetActive(active);
        }
    }
    void SetSoldoutActive(bool active)
    {
        if (spriteSoldout != null)
        {
            spriteSoldout.SetActive(active);
        }
    }
}
