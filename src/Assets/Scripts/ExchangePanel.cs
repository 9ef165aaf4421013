/*
 * Shows one currency exchange, chosen by the ExchangeType passed when the panel opens, and sends
 * the exchange request. OnOpenStart stores the type and draws the panel, and ExchangeMgr's change
 * event redraws it while the panel is open. The exchange button sends the request through
 * ExchangeMgr and turns each of three failure statuses into a tip or a recharge prompt.
 */
using UnityEngine;

public class ExchangePanel : MonoBehaviour
{
    public UILabel labTitle;
    public UILabel labDesc;
    public UILabel labSoulCost;
    public UILabel energyExchangeCount;
    public UILabel moneyExchangeCount;
    public UILabel labChanceCount;
    public GameObject energyObj;
    public GameObject moneyObj;
    public UIButton btnClose;
    public UIButton btnExchange;

    private OpenClosePanel _openClosePanel;

    /// <summary>
    /// Set only in OnOpenStart, and read by both UpdatePanel and OnExchange.
    /// </summary>
    private ExchangeType _type;

    void Awake()
    {
        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnOpenStart;

        Singleton<GameManager>.Instance.Exchange.OnExchangeInfoChange += UpdatePanel;

        EventDelegate.Add(btnClose.onClick, OnClose);
        EventDelegate.Add(btnExchange.onClick, OnExchange);
    }

    void OnOpenStart(object param)
    {
        // The open parameter must be a boxed ExchangeType; any other object makes this unboxing
        // cast throw.
        _type = (ExchangeType)param;
        UpdatePanel();
    }

    void OnDestroy()
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        if (gameMgr != null)
        {
            gameMgr.Exchange.OnExchangeInfoChange -= UpdatePanel;
        }

        if(_openClosePanel != null)
        {
            _openClosePanel.OnOpenStartEvent -= OnOpenStart;
        }
    }

    private void UpdatePanel()
    {
        // Change events that arrive while the panel is closed are ignored, because OnOpenStart
        // redraws the panel when it next opens.
        if (!_openClosePanel.IsOpened)
        {
            return;
        }

        ExchangeMgr exchange = Singleton<GameManager>.Instance.Exchange;

        // Any type other than ExchangeGold takes the energy branch: the second pair of strings,
        // the energy counter and energyObj.
        bool isExGold = _type == ExchangeType.ExchangeGold;
        labTitle.text = isExGold ? LanUtil.GetLanStr(2301) : LanUtil.GetLanStr(2303);
        labDesc.text = isExGold ? LanUtil.GetLanStr(2302) : LanUtil.GetLanStr(2304);

        int exchangeNum = exchange.GetExchangeNum(_type);
        if (isExGold)
        {
            moneyExchangeCount.text = string.Format(LanUtil.GetLanStr(2306), exchangeNum);
        }
        else
        {
            energyExchangeCount.text = string.Format(LanUtil.GetLanStr(2306), exchangeNum);
        }

        moneyObj.SetActive(isExGold);
        energyObj.SetActive(!isExGold);

        int needSoul = exchange.GetExchangeNeedSoul(_type);
        labSoulCost.text = string.Format(LanUtil.GetLanStr(2306), needSoul);

        int leftTimes = exchange.GetLeftExchangeTimes(_type);
        labChanceCount.text = string.Format(LanUtil.GetLanStr(2305), leftTimes);
    }

    public void OnClose()
    {
        _openClosePanel.Close();
    }

    void OnExchange()
    {
        ExchangeMgr exchange = Singleton<GameManager>.Instance.Exchange;
        AlertMgr alert = Singleton<AlertMgr>.Instance;

        // Statuses other than the three handled below show nothing from this method.
        ExchangeStatus status = exchange.ReqExchangeMsg(_type);
        // TimesNotEnough shows one of two tips, picked by whether the type has passed its maximum
        // exchange count.
        if (status == ExchangeStatus.TimesNotEnough)
        {
            string detailInfo = !ExchangeMgr.IsExceedMaxExchangeCount(_type) ? LanUtil.GetLanStr(6524) : LanUtil.GetLanStr(2307);           
            alert.OpenSimpleTips(detailInfo, null);
        }
        else if (status == ExchangeStatus.SoulNotEnough)
        {
            OnClose();
            alert.NoticeRechargeSoul();
        }
        else if(status == ExchangeStatus.LevelNotRequire)
        {
            alert.OpenSimpleTips(LanUtil.GetLanStr(2318), null);
        }
    }
}
