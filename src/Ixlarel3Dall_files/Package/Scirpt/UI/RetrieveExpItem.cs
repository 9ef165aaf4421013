/*
 * Shows one day's experience-retrieval entry with two purchase options, Cheap and Expensive.
 * InitValue reads the entry at an index from RetrieveMgr and fills the labels. It hides both
 * buttons when no exp is left; otherwise it enables them and tints a price red when items are
 * short. A button click opens a yes/no dialog quoting the cost and the exp gained. Confirming
 * raises BuyEvent with the chosen mode, which leaves the actual purchase to the subscriber.
 */
using UnityEngine;

public class RetrieveExpItem : MonoBehaviour
{
    public UIButton buyBtn;
    public UIButton buyBtn2;

    public UILabel labelPrice;
    public UILabel labelPrice2;
    public UILabel labelTips;
    public UILabel btnName;
    public UILabel btnName2;

    public event Callback<RetrieveMgr.RetrieveExpMode> BuyEvent;

    /// <summary>
    /// Prices cached by InitValue, so the confirmation text quotes the same cost shown on the
    /// labels.
    /// </summary>
    private int _cheapCost;
    private int _expensiveCost;

    /// <summary>
    /// White serves as the marker that the label's normal price colour has not yet been captured.
    /// </summary>
    private Color _colorPrice = Color.white;

    /// <summary>
    /// Entry loaded by InitValue. The buy handlers read its Exp, so InitValue must run before a
    /// click.
    /// </summary>
    private HealthData _healthData;

    void Awake()
    {
        if (buyBtn == null || buyBtn2 == null || labelPrice == null || labelPrice2 == null || labelTips == null || btnName == null || btnName2 == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("RetrieveExpItem component not bind!");
            }
        }

        // Each button leads to its own confirm path, and both paths end in OnBuy with a different
        // mode.
        EventDelegate.Add(buyBtn.onClick, OnBuyExp);
        EventDelegate.Add(buyBtn2.onClick, OnBuyObsolutelyExp);
    }

    /// <summary>
    /// 通过外部指定索引查找对应健康数据
    /// </summary>
    /// <param name="dataIndex"></param>
    public void InitValue(int dataIndex)
    {
        RetrieveMgr retrieveMgr = Singleton<GameManager>.Instance.RetrieveMgr;

        _healthData = retrieveMgr.GetRetrieveInfo(dataIndex);
        string time = retrieveMgr.GetFormatDate(_healthData.Time);
        // Button captions show the percentage for each mode, which does not depend on dataIndex.
        btnName.text = string.Format(LanUtil.GetLanStr(101580), retrieveMgr.GetExpPercentByIndex(RetrieveMgr.RetrieveExpMode.Cheap));
        btnName2.text = string.Format(LanUtil.GetLanStr(101580), retrieveMgr.GetExpPercentByIndex(RetrieveMgr.RetrieveExpMode.Expensive));

        string tips;
        // Zero or negative exp means there is nothing to retrieve, so the buttons and prices are
        // hidden and only the tip remains.
        if (_healthData.Exp <= 0)
        {
            buyBtn.gameObject.SetActive(false);
            labelPrice.gameObject.SetActive(false);
            buyBtn2.gameObject.SetActive(false);
            labelPrice2.gameObject.SetActive(false);
            tips = string.Format(LanUtil.GetLanStr(101578), time);
        }
        else
        {
            buyBtn.gameObject.SetActive(true);
            labelPrice.gameObject.SetActive(true);
            buyBtn2.gameObject.SetActive(true);
            labelPrice2.gameObject.SetActive(true);
            labelTips.gameObject.SetActive(true);

            RetrieveMgr.RetrieveResult buyResult = retrieveMgr.CanRetrieveExp(dataIndex, RetrieveMgr.RetrieveExpMode.Cheap);
            RetrieveMgr.RetrieveResult buyResult2 = retrieveMgr.CanRetrieveExp(dataIndex, RetrieveMgr.RetrieveExpMode.Expensive);

            // A shortage result still leaves the button clickable, so the request goes through and
            // the panel can prompt for a recharge. Any other failure result disables the button.
            buyBtn.isEnabled = buyResult == RetrieveMgr.RetrieveResult.Success || buyResult == RetrieveMgr.RetrieveResult.NotEnoughItemToRetrieveExp;
            buyBtn2.isEnabled = buyResult2 == RetrieveMgr.RetrieveResult.Success || buyResult2 == RetrieveMgr.RetrieveResult.NotEnoughItemToRetrieveExp;

            _cheapCost = retrieveMgr.GetExpPriceByIndex(dataIndex, RetrieveMgr.RetrieveExpMode.Cheap);
            labelPrice.text = string.Format(LanUtil.GetLanStr(5910), _cheapCost);

            _expensiveCost = retrieveMgr.GetExpPriceByIndex(dataIndex, RetrieveMgr.RetrieveExpMode.Expensive);
            labelPrice2.text = string.Format(LanUtil.GetLanStr(5910), _expensiveCost);

            // While _colorPrice is still white, the label's current colour is taken as the normal
            // price colour, so a red tint can be reverted later.
            if (_colorPrice == Color.white)
            {
                _colorPrice = labelPrice.color;
            }

            labelPrice.color = buyResult == RetrieveMgr.RetrieveResult.NotEnoughItemToRetrieveExp ? Color.red : _colorPrice;
            labelPrice2.color = buyResult2 == RetrieveMgr.RetrieveResult.NotEnoughItemToRetrieveExp ? Color.red : _colorPrice;

            tips = string.Format(LanUtil.GetLanStr(101576), time, _healthData.Exp);
        }

        // An empty retrieve list overrides whichever tip was chosen above.
        if (retrieveMgr.RetrieveInfo.Count == 0)
        {
            tips = string.Format(LanUtil.GetLanStr(101574));
        }

        labelTips.text = tips;
    }

    void OnBuyExp()
    {
        RetrieveMgr retrieveMgr = Singleton<GameManager>.Instance.RetrieveMgr;
        // Exp gained is the mode's percent times the stored exp, rounded down. For example, 0.5 ×
        // 125 = 62.5 gives 62.
        int exp = Mathf.FloorToInt(retrieveMgr.GetExpPercentByIndex(RetrieveMgr.RetrieveExpMode.Cheap) * _healthData.Exp);
        Singleton<AlertMgr>.Instance.OpenYesOrNoPanel(string.Format(LanUtil.GetLanStr(101579), _cheapCost, exp), OnBuyExpCallBack);
    }

    void OnBuyObsolutelyExp()
    {
        RetrieveMgr retrieveMgr = Singleton<GameManager>.Instance.RetrieveMgr;
        int exp = Mathf.FloorToInt(retrieveMgr.GetExpPercentByIndex(RetrieveMgr.RetrieveExpMode.Expensive) * _healthData.Exp);
        Singleton<AlertMgr>.Instance.OpenYesOrNoPanel(string.Format(LanUtil.GetLanStr(101579), _expensiveCost, exp), OnOnBuyObsolutelyExpCallBack);
    }

    /// <summary>
    /// Declining the dialog does nothing; only confirmation reaches BuyEvent.
    /// </summary>
    void OnBuyExpCallBack(bool yesOrNo)
    {
        if (!yesOrNo)
        {
            return;
        }

        OnBuy(RetrieveMgr.RetrieveExpMode.Cheap);
    }

    void OnOnBuyObsolutelyExpCallBack(bool yesOrNo)
    {
        if (!yesOrNo)
        {
            return;
        }

        OnBuy(RetrieveMgr.RetrieveExpMode.Expensive);
    }

    void OnBuy(RetrieveMgr.RetrieveExpMode mode)
    {
        if (BuyEvent != null)
        {
            BuyEvent(mode);
        }
    }
}
