/*
 * Shows one day's energy retrieval entry with a single purchase button. InitValue reads the entry
 * from RetrieveMgr and hides the button when the entry's HealthTimes is zero. Otherwise it sets
 * the tip, sets the price from the exchange config for the current buy count, and tints the price
 * red when items are short. Clicking opens a yes/no dialog, and confirming raises BuyEvent.
 */
using UnityEngine;

public class RetrieveHealthItem : MonoBehaviour
{
    public UIButton btnBuy;

    public UILabel labelPrice;
    public UILabel labelTips;

    public event Callback BuyEvent;

    private Color _colorPrice = Color.white;

    void Awake()
    {
        if (btnBuy == null || labelPrice == null || labelTips == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("RetrieveHealthItem component not bind!");
            }
        }

        EventDelegate.Add(btnBuy.onClick, OnBuyHealth);
    }

    /// <summary>
    /// Price from the last InitValue, quoted by the confirmation dialog.
    /// </summary>
    private int _cost;

    /// <summary>
    /// 通过外部指定索引查找对应健康数据
    /// </summary>
    /// <param name="dataIndex"></param>
    public void InitValue(int dataIndex)
    {
        RetrieveMgr retrieveMgr = Singleton<GameManager>.Instance.RetrieveMgr;

        HealthData _healthData = retrieveMgr.GetRetrieveInfo(dataIndex);
        string time = retrieveMgr.GetFormatDate(_healthData.Time);
        string tips;
        // Only exactly zero hides the purchase controls.
        if (_healthData.HealthTimes == 0)
        {
            btnBuy.gameObject.SetActive(false);
            labelPrice.gameObject.SetActive(false);
            tips = string.Format(LanUtil.GetLanStr(101573), time);
        }
        else
        {
            btnBuy.gameObject.SetActive(true);
            labelPrice.gameObject.SetActive(true);

            RetrieveMgr.RetrieveResult buyResult = retrieveMgr.CanRetrieveHealth(dataIndex);
            // As with the exp item, a shortage leaves the button enabled so the panel can prompt
            // for a recharge. Other failure results disable the button.
            btnBuy.isEnabled = buyResult == RetrieveMgr.RetrieveResult.Success || buyResult == RetrieveMgr.RetrieveResult.NotEnoughItemToRetrieveHealth;

            tips = string.Format(LanUtil.GetLanStr(101571), time, _healthData.HealthTimes, RetrieveMgr.GetExchangeSetting().AddEnergy);

            // The price is looked up in the exchange config by how many times this entry has
            // already been bought.
            _cost = RetrieveMgr.GetExchangConfig(_healthData.BuyTimes).AddEnergyNeedSoul;
            labelPrice.text = string.Format(LanUtil.GetLanStr(5910), _cost);
            // While _colorPrice is still white, the label's current colour is taken as the normal
            // colour so red can be undone.
            if (_colorPrice == Color.white)
            {
                _colorPrice = labelPrice.color;
            }

            labelPrice.color = buyResult == RetrieveMgr.RetrieveResult.NotEnoughItemToRetrieveHealth ? Color.red : _colorPrice;
        }

        // If there are no retrieve entries at all, this tip replaces the one chosen above.
        if (retrieveMgr.RetrieveInfo.Count == 0)
        {
            tips = string.Format(LanUtil.GetLanStr(101574));
        }

        labelTips.text = tips;
    }

    void OnBuyHealth()
    {
        Singleton<AlertMgr>.Instance.OpenYesOrNoPanel(string.Format(LanUtil.GetLanStr(101581), _cost), OnBuyHealthCallBack);
    }

    void OnBuyHealthCallBack(bool yesOrNo)
    {
        if (!yesOrNo) 
        {
            return;
        }

        if (BuyEvent != null)
        {
            BuyEvent();
        }
    }
}
