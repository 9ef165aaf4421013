/*
 * Keeps the client-side state of a match-and-clear ("crush") activity and relays it to listeners
 * through events. The constructor subscribes to network replies and to activity changes, and
 * Destroy removes the same handlers. Server replies overwrite the shared step, score and map data
 * and then raise events. Exchanges are checked against the cached exchange list and score before a
 * request is sent. The requested commodity id is remembered so that a later reward message can be
 * matched to that commodity's items.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class CrushMgr : GameSystem
{
    /// <summary>
    /// Success through CountMax can come from the local check in CanPopExhange; a server result is
    /// cast into this enum by its numeric value, so NotOpen or SourceLessAndMaxLess reach listeners
    /// only that way.
    /// </summary>
    public enum ExChangeResult
    {
        Success,
        NotOpen,
        IdError,
        SourceLess,
        CountMax,
        SourceLessAndMaxLess,
    }

    public enum SwapeResult
    {
        Success,
        StepLess,
        Faild,
        OtherErr,
    }

    /// <summary>
    /// Snapshot of the board that server replies overwrite field by field; _mapInfo is replaced by
    /// a new list on each reply rather than filled in place.
    /// </summary>
    public class CrushInfo
    {
        public int _stepNum;
        public int _score;
        public int _payStepRatio;
        public List<int> _mapInfo = new List<int>();

        /// <summary>
        /// Fields start at zero and with an empty map until a server reply fills them.
        /// </summary>
        public CrushInfo()
        {

        }

        /// <summary>
        /// Called on login so that data from a previous session is not shown before the next info
        /// reply arrives.
        /// </summary>
        public void Clear()
        {
            _stepNum = 0;
            _score = 0;
            _mapInfo.Clear();
            _payStepRatio = 0;
        }
    }

    #region val and get set
    private CampEntranceType _entranceType;
    public CampEntranceType EntranceType
    {
        get { return _entranceType; }
        private set { _entranceType = value; }
    }

    private String ruleStr;
    public String RuleStr { 
        get { return ruleStr; } 
        private set { ruleStr = value; } 
    }

    private String durationStr;
    public String DurationStr
    {
        get { return durationStr; }
        private set { durationStr = value; }
    }

    private bool isOpen;
    public bool IsOpen
    {
        get { return isOpen; }
        private set { isOpen = value; }
    }

    private bool isDie;
    public bool IsDie
    {
        get { return isDie; }
    }

    /// <summary>
    /// Replaced by each swap reply; the getter returns the current list object, so a reference a
    /// caller keeps is emptied by the next swap reply.
    /// </summary>
    private List<PopStepInfo> _swapeResultStepList = new List<PopStepInfo>();
    public List<PopStepInfo> SwapeResultStepList
    {
        get { return _swapeResultStepList;  }
    }

    private CrushInfo _crushInfo = new CrushInfo();
    public CrushInfo CrushInfomation
    {
        get { return _crushInfo;  }
    }

    private List<PopExchangeInfo> _exchangeInfoList = new List<PopExchangeInfo>();
    public List<PopExchangeInfo> ExchangeInfoList
    {
        get { return _exchangeInfoList; }
    }

    /// <summary>
    /// Drives a reminder marker; see ExclamationMark for the rule.
    /// </summary>
    public bool StepOrSourceBigThanZero
    {
        get { return ExclamationMark(); }
    }

    #endregion

    #region callback

    //crush map info change
    public event Callback OnCrushMapUpdateEvent;

    //exchange info recv
    public event Callback OnResPopExchangeInfoListEvent;

    //exchange result from server
    public event Callback<ExChangeResult> OnPopExchangeResultEvent;

    //exchange item show
    public event Callback<List<ItemInfo>> OnRewardItemShowEvent;

    //Swape result event
    public event Callback<SwapeResult> OnSwapeResultEvent;

    //close event
    public event Callback OnCrushCloseEvent;

    //open event
    public event Callback OnCrushOpenEvent;

    //step or source count changed
    public event Callback OnStepOrSourceChangeEvent;

    #endregion

    #region base interface

    /// <summary>
    /// Handlers are attached once here and detached in Destroy. Removal with a new delegate works
    /// because C# compares delegates by target and method.
    /// </summary>
    public CrushMgr()
    {
        EntranceType = CampEntranceType.Crush;

        UnityNetWork clientInstance = Singleton<UnityNetWork>.Instance;
        Protocol protocol = clientInstance.Protocol;
        protocol.OnResPopInfoMessage += new MessageEvent.MessageDelegate(OnResPopInfo);
        protocol.OnResSwapResultMessage += new MessageEvent.MessageDelegate(OnResSwapResult);
        protocol.OnResPopExchangeInfoListMessage += new MessageEvent.MessageDelegate(OnResPopExchangeInfoList);
        protocol.OnResPopExchangeMessage += new MessageEvent.MessageDelegate(OnResPopExchange);
        protocol.OnResRewardResultMessage += new MessageEvent.MessageDelegate(OnResRewardResultMsg);

        clientInstance.OnLockMsgTimeOutEvent += new Callback<LockMsgInfo>(OnLockMsgTimeOut);
        Singleton<GameManager>.Instance.CampMgr.OnActivitiesChangeEvent += new Callback(OnActiveitiesChange);
        Singleton<GameManager>.Instance.CampMgr.OnActivityChangeEvent += new Callback<CampType>(OnActivityChange);
    }

    public override void OnLogin(bool isInit)
    {
        //clear all retained data
        _crushInfo.Clear();
        // The cached board is cleared first, then the base login logic runs.
        base.OnLogin(isInit);
    }

    public override void Init()
    {
          
    }

    public override void Destroy()
    {
        // The network client and game manager are null-checked because either may already be torn
        // down during shutdown.
        base.Destroy();
        UnityNetWork client = Singleton<UnityNetWork>.Instance;
        if (client != null)
        {
            client.OnLockMsgTimeOutEvent -= new Callback<LockMsgInfo>(OnLockMsgTimeOut);
            Protocol protocol = client.Protocol;

            protocol.OnResPopInfoMessage -= new MessageEvent.MessageDelegate(OnResPopInfo);
            protocol.OnResSwapResultMessage -= new MessageEvent.MessageDelegate(OnResSwapResult);
            protocol.OnResPopExchangeInfoListMessage -= new MessageEvent.MessageDelegate(OnResPopExchangeInfoList);
            protocol.OnResPopExchangeMessage -= new MessageEvent.MessageDelegate(OnResPopExchange);
            protocol.OnResRewardResultMessage -= new MessageEvent.MessageDelegate(OnResRewardResultMsg);
        }
        GameManager gmgr = Singleton<GameManager>.Instance;
        if (gmgr != null)
        {
            gmgr.CampMgr.OnActivitiesChangeEvent -= new Callback(OnActiveitiesChange);
            gmgr.CampMgr.OnActivityChangeEvent -= new Callback<CampType>(OnActivityChange);
        }
    }

    /// <summary>
    /// A change to a single activity can only close the crush here; reopening and the rule and
    /// duration text are handled only in OnActiveitiesChange.
    /// </summary>
    private void OnActivityChange(CampType type)
    {
        GameManager gmgr = Singleton<GameManager>.Instance;
        Dictionary<int, List<CampVo>> infos = gmgr.CampMgr.FindInfoDicByEntranceType(EntranceType);
        if (infos == null || infos.Count == 0)
        {
            isOpen = false;
            if (OnCrushCloseEvent != null)
            {
                OnCrushCloseEvent();
            }
            return;
        }
    }

    /// <summary>
    /// Opens the activity when the camp manager has any entry for this entrance, and takes the
    /// duration and rule text from the first CampVo of the first list the dictionary yields.
    /// </summary>
    private void OnActiveitiesChange()
    {
        GameManager gmgr = Singleton<GameManager>.Instance;
        //get all activity infos of this entrance. key is campid, value is infolist
        Dictionary<int, List<CampVo>> infos = gmgr.CampMgr.FindInfoDicByEntranceType(EntranceType);
        if (infos == null || infos.Count == 0)
        {
            isOpen = false;
            if (OnCrushCloseEvent != null)
            {
                OnCrushCloseEvent();
            }
            return;
        }

        //find and open pop
        isOpen = true;
        //get all info
        List<List<CampVo>> list = infos.Values.ToList();

        // Empty lists return before OnCrushOpenEvent is raised, yet isOpen has already been set to
        // true.
        if (list.Count == 0)
            return;

        List<CampVo> firstItemList = list[0];
        if (firstItemList.Count == 0)
            return;

        CampVo vo = firstItemList[0];

        // The localized template receives the start and end times as its two format arguments; if
        // the lookup is null or empty, the previous DurationStr is kept.
        string durationStr = LanUtil.GetLanStr(129432);
        if (!String.IsNullOrEmpty(durationStr))
        {
            DurationStr = string.Format(durationStr, vo.StartTime.TimeLongToString(), vo.OverTime.TimeLongToString());
        }
        RuleStr = vo.Describe;

        if (OnCrushOpenEvent != null)
        {
            OnCrushOpenEvent();
        }

    }

    /// <summary>
    /// A full info reply also sets _payStepRatio, which swap replies leave unchanged. It raises
    /// both the map event and the step/score event.
    /// </summary>
    private void OnResPopInfo(Message msg)
    {
        //get message
        ResPopInfoMessage resInfo = msg as ResPopInfoMessage;
        _crushInfo._stepNum = resInfo.StepNum;
        _crushInfo._score = resInfo.Score;
        _crushInfo._mapInfo = resInfo.GetMapInfo();
        _crushInfo._payStepRatio = resInfo.PayStepRatio;
        if (OnCrushMapUpdateEvent != null)
        {
            OnCrushMapUpdateEvent();
        }

        if (OnStepOrSourceChangeEvent != null)
        {
            OnStepOrSourceChangeEvent();
        }
    }

    /// <summary>
    /// If an exchange request times out, the stored commodity id is reset so that a late reward
    /// message is dropped by the zero check in OnResRewardResultMsg.
    /// </summary>
    private void OnLockMsgTimeOut(LockMsgInfo arg1)
    {
        Type type = arg1.MsgType;
        if (type == typeof(ReqPopExchangeMessage))
        {
            _curCommodityId = 0;
        }
    }
    #endregion

    #region pop exchange

    /// <summary>
    /// Checks only the first entry whose Id matches. If no entry matches, the result is IdError.
    /// Example: with ExchangedTimes 2 and Conut 2 the result is CountMax, whatever the score; with
    /// 1 of 2 used, score 50 and Price 80 the result is SourceLess.
    /// </summary>
    private ExChangeResult CanPopExhange(int commodityId)
    {
        ExChangeResult result = ExChangeResult.IdError;
        for (int i = 0; i < _exchangeInfoList.Count; i++)
        {
            PopExchangeInfo info = _exchangeInfoList[i];
            if (info.Id == commodityId)
            {
                if (info.ExchangedTimes < info.Conut)
                {//count
                    if (CrushInfomation._score >= info.Price)
                    {//price
                        result = ExChangeResult.Success;
                    }
                    else
                    {
                        result = ExChangeResult.SourceLess;
                    }              
                }
                else
                {
                    result = ExChangeResult.CountMax;
                }
                break;
            }            
        }
        return result;
    }

    /// <summary>
    /// The request is sent only after the local check passes; the check result is returned either
    /// way so the caller can show why an exchange was refused.
    /// </summary>
    public ExChangeResult OnReqPopExchange(int commodityId)
    {
        //check first, request only if the exchange can be done
        ExChangeResult result = CanPopExhange(commodityId);
        if (result == ExChangeResult.Success)
        {
            // Stored before sending so the reward reply can be matched to this commodity.
            _curCommodityId = commodityId;
            //req now
            ReqPopExchangeMessage req = new ReqPopExchangeMessage();
            req.CommodityId = commodityId;
            Singleton<UnityNetWork>.Instance.SendMessage(req, false);
        }

        return result;
    }

    /// <summary>
    /// A zero result raises no event here; a successful exchange is reported through
    /// OnResRewardResultMsg instead. A nonzero value is cast by number, for example 3 becomes
    /// SourceLess.
    /// </summary>
    private void OnResPopExchange(Message arg)
    {
        ResPopExchangeMessage message = arg as ResPopExchangeMessage;

        if(message.Result != 0)
        {            
            if (OnPopExchangeResultEvent != null)
            {
                OnPopExchangeResultEvent((ExChangeResult)message.Result);
            }
        }
    }

    private int _curCommodityId;
    /// <summary>
    /// Reward messages from other systems share this handler and are filtered by SystemType.
    /// </summary>
    private void OnResRewardResultMsg(Message arg)
    {
        ResRewardResultMessage message = arg as ResRewardResultMessage;
        if (message.SystemType != 61)//exchange system
        {
            return;
        }        

        if (_curCommodityId == 0)
        {
            if (Global.DEBUG)
            {
                UnityEngine.Debug.LogWarningFormat("receive ResRewardResultMessage but curCommodityID is zero!");
            }
            return;
        }

        //find reward item list
        List<ItemInfo> itemList = null;
        for (int i = 0; i < ExchangeInfoList.Count; i++)
        {
            if (ExchangeInfoList[i].Id == _curCommodityId)
            {
                itemList = ExchangeInfoList[i].GetItemList();
                break;
            }
        }

        // itemList stays null if the stored id is no longer in ExchangeInfoList, and listeners
        // receive that null.
        if (OnRewardItemShowEvent != null)
        {
            OnRewardItemShowEvent(itemList);
        }
    }

    #endregion

    /// <summary>
    /// Clearing the old list before replacing it also empties any reference to it that a listener
    /// kept from the previous swap.
    /// </summary>
    private void OnResSwapResult(Message msg)
    {
        //clear
        _swapeResultStepList.Clear();

        //get message
        ResSwapResultMessage swapInfo = msg as ResSwapResultMessage;
        _swapeResultStepList = swapInfo.GetClearStepList();
        SwapeResult swapeResult = (SwapeResult)swapInfo.Result;
        _crushInfo._stepNum = swapInfo.StepNum;
        _crushInfo._score = swapInfo.Score;
        _crushInfo._mapInfo = swapInfo.GetMapInfo();
        // Only a Die value of exactly 1 marks the board as dead; any other value clears the flag.
        isDie = swapInfo.Die == 1 ? true : false;
        // Unlike OnResPopInfo, this handler does not raise OnStepOrSourceChangeEvent, even though
        // the step count and score change.
        if (OnSwapeResultEvent != null)
        {
            OnSwapeResultEvent(swapeResult);
        }
    }

    private void OnResPopExchangeInfoList(Message msg)
    {
        //exchange info
        ResPopExchangeInfoListMessage exchangeInfo = msg as ResPopExchangeInfoListMessage;
        // The list is replaced as a whole, so CanPopExhange and reward matching always work
        // against the latest reply.
        _exchangeInfoList = exchangeInfo.GetExchangeInfoList();
        _exchangeInfoList.Sort(exchangeSort);

        //info has recvived
        if (OnResPopExchangeInfoListEvent != null)
        {
            OnResPopExchangeInfoListEvent();
        }
    }

    /// <summary>
    /// Used by List.Sort to order entries ascending by Id.
    /// </summary>
    int exchangeSort(PopExchangeInfo left, PopExchangeInfo right)
    {
        if (left.Id < right.Id)
            return -1;
        return 1;
    }

    #region publicInterface

    /// <summary>
    /// The index list is passed through without checks; the resulting board comes back
    /// asynchronously through OnResSwapResult.
    /// </summary>
    public void SendSwapMessage(List<int> list)
    {
        //send message
        ReqSwapMessage mesage = new ReqSwapMessage();
        mesage.SetIndexList(list);

        //send message
        Singleton<UnityNetWork>.Instance.SendMessage(mesage, false);
    }

    /// <summary>
    /// Changes the score only on the client and raises no event; the next server info or swap reply
    /// overwrites it. Example: a score of 10 with source 5 returns 15.
    /// </summary>
    public int AddSource(int source)
    {
        _crushInfo._score += source;
        return _crushInfo._score;
    }

    /// <summary>
    /// True only while the activity is open and at least one step or score point remains. Example:
    /// open with 0 steps and a score of 3 gives true; closed with 5 steps gives false.
    /// </summary>
    private bool ExclamationMark()
    {
        if (!isOpen)
        {
            return false;
        }

        if (_crushInfo._stepNum > 0 ||
            _crushInfo._score > 0)
        {
            return true;
        }
        
        return false;
    }
    #endregion
}
