/*
 * Drives a ranking panel that shows one of two categories, recharge or consume, each as a one-day
 * or a cumulative view, using data read from the RechargeRankMgr held by GameManager. Awake wires
 * the buttons and subscribes to the manager's tick, rank-list, sync and close events, and
 * OnDestroy removes those subscriptions. When the panel starts opening, SetLeftBox builds one of
 * two left-side layouts from the manager's open count, InitValue fills the dates and reward rows,
 * and the manager is then told the panel opened. Every tab click changes _rankType or _showType
 * and reruns InitValue and OnRecieveRankInfo, so rewards, player names and the player's own rank
 * line match the selection.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class RechargeRankPanel : MonoBehaviour
{
    /// <summary>
    /// 一个box下包含左边按钮上标签和右边按钮上标签
    /// </summary>
    private const string Box1 = "LeftButtonBox/RankBox";
    /// <summary>
    /// Second button of the two-button layout; it is looked up only under leftBox1.
    /// </summary>
    private const string Box2 = "LeftButtonBox/RankBox1";
    private const string LabelText = "Label";

    /// <summary>
    /// These paths are relative to whichever left box is active; SetLeftBox resolves them into
    /// startDate, endDate and countDownTime, which stay null until it does.
    /// </summary>
    private const string EndTimePath = "TimeBox/EndTime";
    private const string StartTimePath = "TimeBox/StartTime";
    private const string CountDownPath = "TimeBox/Countdown";

    public UIButton todayRankBtn;
    public UIButton allRankBtn;
    public UIButton RankContentBtn;

    public UILabel myRank;
    public OpenClosePanel rankListOpenClose;

    public GameObject rechargeHighLight;
    public GameObject consumeHighLight;
    public GameObject todayHighLight;
    public GameObject allHighLight;

    /// <summary>
    /// The number of rows here sets how many rewards and names are shown; SetRewardValue reads the
    /// reward list by the same index.
    /// </summary>
    public List< RechargeRankRewardItem > rewardList;
    public GameObject leftBox1;
    public GameObject leftBox2;

    private RechargeRankMgr.RankType _rankType;
    public RechargeRankMgr.RankType RankType{ get { return _rankType; } }
    private RechargeRankMgr.ShowType _showType;
    public RechargeRankMgr.ShowType ShowType{ get { return _showType; } }
    private UILabel startDate;
    private UILabel endDate;
    private UILabel countDownTime;
    private OpenClosePanel _openClosePanel;
    /// <summary>
    /// Keeps SetLeftBox from adding the click handlers a second time; RemoveOldLeftBoxSetting
    /// clears it so the layout can be rebuilt.
    /// </summary>
    private bool leftBoxInit;
    /// <summary>
    /// oldModeNum and oldRankType record the layout SetLeftBox last built, so OnResSyncInfo can
    /// detect a change and RemoveOldLeftBoxSetting can remove exactly the handlers that were added.
    /// </summary>
    private int oldModeNum;
    private RechargeRankMgr.RankType oldRankType;

    void Awake()
    {
	    // The check only logs, and only when Global.DEBUG is set; Awake goes on with the wiring
	    // below either way.
	    if( rechargeHighLight == null || consumeHighLight == null || rewardList.Count == 0 ||
	        todayHighLight == null || allHighLight == null || todayRankBtn == null || allRankBtn == null 
	        || myRank == null || RankContentBtn == null || leftBox1 == null || leftBox2 == null 
	        || rankListOpenClose == null )
	    {
		    if( Global.DEBUG )
		        Debug.LogWarning( "RechargeRankPanel component not bind!" );
	    }
        // This OpenClosePanel supplies the open-start event and the IsOpened flag that the event
        // handlers check before they touch the UI.
        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnPanelOpenStart;
        EventDelegate.Add(todayRankBtn.onClick, OnClickTodayBtn);
        EventDelegate.Add(allRankBtn.onClick, OnClickAllBtn);
        EventDelegate.Add(RankContentBtn.onClick, OnClickRankContentBtn);

        // Manager events can arrive while the panel is hidden, so the tick, rank-list and close
        // handlers each return early unless the panel is opened.
        RechargeRankMgr mgr = Singleton<GameManager>.Instance.RechargeRankMgr;
        mgr.OnTickEvent += RefreshCountDown;
        mgr.OnRechargeRankListEvent += OnRecieveRankInfo;
        mgr.OnResSyncInfoEvent += OnResSyncInfo;
        mgr.OnRankCloseEvent += OnRankClose;

        // Starting false lets the first open build the left layout.
        leftBoxInit = false;
    }

    void OnDestroy()
    {
        GameManager manager = Singleton<GameManager>.Instance;
        // When no GameManager instance is returned, unsubscribing is skipped.
        if( manager != null )
        {
            RechargeRankMgr mgr = manager.RechargeRankMgr;
            mgr.OnTickEvent -= RefreshCountDown;
            mgr.OnRechargeRankListEvent -= OnRecieveRankInfo;
            mgr.OnResSyncInfoEvent -= OnResSyncInfo;
            mgr.OnRankCloseEvent -= OnRankClose;
        }
    }

    void OnRankClose()
    {
        // The tip and the close request happen only while the panel is actually open.
        if( !_openClosePanel.IsOpened )
            return;
        Singleton<AlertMgr>.Instance.OpenSimpleTips( LanUtil.GetLanStr( 101311 ), null );
        OnCloseRechargeRankPanel();
    }

    void OnPanelOpenStart( object param )
    {
        RechargeRankMgr rechargeRankMgr = Singleton< GameManager >.Instance.RechargeRankMgr;
        // If the ranking is not open, the layout and values are not set and OpenPanelCommand is
        // not sent.
        if( !rechargeRankMgr.IsOpen )
        {
            if( Global.DEBUG )
                Debug.LogWarning( string.Format( "--->RechargeRank is not open! but receive open func! check it!!!<-----" ) ); 
            return;
        }
        // SetLeftBox has to run before InitValue, because it assigns the date labels that
        // InitValue writes to.
        SetLeftBox( rechargeRankMgr.OpenNum , rechargeRankMgr.GetOpenRankType() );
        InitValue();
        rechargeRankMgr.OpenPanelCommand();
    }

    /// <summary>
    /// 设置默认的显示类型
    /// 充值还没有开放则默认使用消费
    /// </summary>
    void SetDefaultShowType()
    {
        // Only the category is adjusted, and only toward Consume; when recharge is open, the
        // current selection is kept.
        RechargeRankMgr rechargeRankMgr = Singleton< GameManager >.Instance.RechargeRankMgr;
        if( !rechargeRankMgr.IsRechargeOpen )
        {
            _rankType = RechargeRankMgr.RankType.Consume;
        }
    }

    void InitValue()
    {
        // The default is applied first, so the highlights and the info lookup below both use the
        // adjusted type.
        SetDefaultShowType();
        RechargeRankMgr rechargeRankMgr = Singleton< GameManager >.Instance.RechargeRankMgr;

        UpdateBtnShowState();
        RechargeRankMgr.RechargeRankInfo rankInfo = 
            rechargeRankMgr.GetRankInfoByType( _rankType );
        // On a null info the dates and rewards from the previous selection stay on screen.
        if( rankInfo == null )
        {
            if( Global.DEBUG )
                Debug.LogWarning( string.Format( "rechargeRank some info is null by -> {0}" , _rankType ) );
            return;
        }
        startDate.text = rankInfo.StartTime;
        endDate.text = rankInfo.EndTime;

        // The one-day view uses DayReward and the cumulative view uses SumReward.
        SetRewardValue( _showType == RechargeRankMgr.ShowType.OneDay ?
            rankInfo.DayReward : rankInfo.SumReward );
    }

    void SetSelfRank( RechargeRankBean bean )
    {
        // MyRank 1 and 0 get their own texts; any other rank goes through GetTextIDByTypeAndShow.
        if( bean.MyRank == 1 )
            myRank.text = LanUtil.GetLanStr( 101189 );
        else if( bean.MyRank == 0 )
        {
            if( _rankType == RechargeRankMgr.RankType.Recharge )
            {
                // Recharge amounts are divided by 100 and rounded to two places, e.g. ImproveMoney
                // 12345 shows 123.45; consume amounts are shown as stored.
                float value = bean.ImproveMoney / 100f;
                myRank.text =string.Format( LanUtil.GetLanStr( 129497 ) , MathUtil.Round( value , 2 ) );
            }
            else
                myRank.text = string.Format( LanUtil.GetLanStr( 129496 ) , bean.ImproveMoney );
        }
        else
        {
            myRank.text = GetTextIDByTypeAndShow( _rankType , _showType , bean );
        }
    }

    /// <summary>
    /// The parameters shadow the fields of the same name. The text id comes from a two-by-two
    /// choice: Recharge gives 101180 for OneDay and 101181 otherwise, Consume gives 101182 and
    /// 101183; the rank fills the first placeholder and the amount fills the second.
    /// </summary>
    string GetTextIDByTypeAndShow( RechargeRankMgr.RankType _rankType , RechargeRankMgr.ShowType _showType , RechargeRankBean bean )
    {
        string format = null;
        int id = 0;
        if( _rankType == RechargeRankMgr.RankType.Recharge )
        {
            id = _showType == RechargeRankMgr.ShowType.OneDay ? 101180 : 101181;
            // Example: ImproveMoney 5050 becomes 50.5 after the division by 100 and Math.Round to
            // two places.
            double value = bean.ImproveMoney / 100d;
            format = string.Format( LanUtil.GetLanStr( id ) , bean.MyRank , Math.Round( value , 2 ) );
        }
        else
        {
            id = _showType == RechargeRankMgr.ShowType.OneDay ? 101182 : 101183;
            format = string.Format( LanUtil.GetLanStr( id ) , bean.MyRank , bean.ImproveMoney );
        }
        return format;
    }

    void SetRewardValue( List< RankingReward > rewards )
    {
        for (int i = 0; i < rewardList.Count; i++)
        {
            // Row i takes reward i, so the reward list needs at least as many entries as
            // rewardList.
            rewardList[i].InitValue( rewards[i] );
        }
    }

    void OnClickRechargeBtn()
    {
        // A category click always resets to the one-day view, e.g. Consume/All followed by this
        // click gives Recharge/OneDay; it does nothing only if that pair is already selected.
        if( _rankType == RechargeRankMgr.RankType.Recharge &&
            _showType == RechargeRankMgr.ShowType.OneDay )
            return;
        _rankType = RechargeRankMgr.RankType.Recharge;
        _showType = RechargeRankMgr.ShowType.OneDay;
        InitValue();
        OnRecieveRankInfo();
    }

    void OnClickConsumeBtn()
    {
        if( _rankType == RechargeRankMgr.RankType.Consume &&
            _showType == RechargeRankMgr.ShowType.OneDay )
            return;
        _rankType = RechargeRankMgr.RankType.Consume;
        _showType = RechargeRankMgr.ShowType.OneDay;
        InitValue();
        OnRecieveRankInfo();
    }

    void OnClickTodayBtn()
    {
        // The day and total clicks change only the view and keep the current category.
        if( _showType == RechargeRankMgr.ShowType.OneDay )
            return;
        _showType = RechargeRankMgr.ShowType.OneDay;
        InitValue();
        OnRecieveRankInfo();
    }

    void OnClickAllBtn()
    {
        if( _showType == RechargeRankMgr.ShowType.All )
            return;
        _showType = RechargeRankMgr.ShowType.All;
        InitValue();
        OnRecieveRankInfo();
    }

    void UpdateBtnShowState()
    {
        // For Recharge or Consume exactly one category highlight is on; any other RankType value
        // turns both off.
        rechargeHighLight.SetActive( _rankType == RechargeRankMgr.RankType.Recharge );
        consumeHighLight.SetActive( _rankType == RechargeRankMgr.RankType.Consume );
        todayHighLight.SetActive( _showType == RechargeRankMgr.ShowType.OneDay );
        allHighLight.SetActive( _showType == RechargeRankMgr.ShowType.All );
    }

    void OnClickRankContentBtn()
    {
        if( !_openClosePanel.IsOpened )
            return;
       // Opens a separate list panel, and only while this panel is open.
       rankListOpenClose.OpenPanel();
    }

    public void OnCloseRechargeRankPanel()
    {
        // Closing goes through MainSceneUIManager, not through this object's OpenClosePanel; if no
        // manager is found, nothing closes.
        MainSceneUIManager manager = SceneSingleton< MainSceneUIManager >.Instance;
        if( manager != null )
            manager.ClosePanel( PanelType.RechargeRankPanel );
    }

    void RefreshCountDown()
    {
        if( !_openClosePanel.IsOpened )
            return;
        RechargeRankMgr rechargeRankMgr = Singleton< GameManager >.Instance.RechargeRankMgr;
        RechargeRankMgr.RechargeRankInfo rankInfo = 
            rechargeRankMgr.GetRankInfoByType( _rankType );
        if( rankInfo == null )
            return;
        // Each tick rewrites the countdown from the current type's TodayLeftTime; at zero or below
        // a fixed text is shown instead.
        if( rankInfo.TodayLeftTime > 0 )
        {
            countDownTime.text = string.Format( LanUtil.GetLanStr( 101185 ),
                rankInfo.TodayLeftTime.TimeToString2() );
        }
        else
        {
            countDownTime.text = LanUtil.GetLanStr( 101311 );
        }
    }

    void OnRecieveRankInfo()
    {
        if( !_openClosePanel.IsOpened )
            return;
        RechargeRankMgr mgr = Singleton< GameManager >.Instance.RechargeRankMgr;
        RechargeRankBean bean = mgr.GetRankListByTypeAndShowType( _rankType , _showType );
        if( bean == null )
        {
            if( Global.DEBUG )
                Debug.LogWarning( string.Format( "---->rechargeRank _rankType -> {0} _showType -> {1} receive rankBean is null!" ,
                    _rankType , _showType ) );
            return;
        }
        List< string > rankList = bean.GetRankNameList();
        // Rows past the end of the name list keep whatever they showed before, and SetRewardPlayer
        // ignores rows that do not show a name.
        for( int i = 0 ; i < rewardList.Count ; i ++ )
        {
            if( i < rankList.Count )
                rewardList[i].SetRewardPlayer( rankList[i] );
        }
        SetSelfRank( bean );
    }

    #region 双面板情况下

    /// <summary>
    /// Runs whether or not the panel is open; if the open count and type match the layout last
    /// built, nothing changes.
    /// </summary>
    void OnResSyncInfo()
    {
        RechargeRankMgr mgr = Singleton< GameManager >.Instance.RechargeRankMgr;
        int openNum = mgr.OpenNum;
        RechargeRankMgr.RankType _type = mgr.GetOpenRankType();
        if( oldModeNum == mgr.OpenNum && oldRankType == _type )
            return;
        // With a single category open, the selection is forced to that category.
        if( openNum == 1 )
            _rankType = _type;
        // RemoveOldLeftBoxSetting also clears leftBoxInit, which is what lets SetLeftBox rebuild
        // below.
        RemoveOldLeftBoxSetting( oldModeNum , oldRankType );
        SetLeftBox( mgr.OpenNum , _type );
    }

    void SetLeftBox( int num , RechargeRankMgr.RankType _type )
    {
        if( leftBoxInit )
            return;
        leftBoxInit = true;

        // The count and type are recorded before the type is checked, so the early return below
        // still records them.
        oldModeNum = num;
        oldRankType = _type;

        // Count 1 uses leftBox2, whose single button is bound to the one open category; any other
        // count uses leftBox1 with both buttons.
        if( num == 1 )
        {
            leftBox1.SetActive( false );
            leftBox2.SetActive( true );
            // For All or Count this returns before the label, the button and the date labels are
            // set up.
            if( _type == RechargeRankMgr.RankType.All 
                || _type == RechargeRankMgr.RankType.Count )
            {
                if( Global.DEBUG )
                    Debug.LogWarning( "type can only use recharge or Consume" );
                return;
            }

            leftBox2.transform.Find( string.Format( "{0}/{1}" , Box1 , LabelText ) ).GetComponent< UILabel >().text =
                _type == RechargeRankMgr.RankType.Recharge ? LanUtil.GetLanStr( 129498 ) : LanUtil.GetLanStr( 129499 );
            UIButton button = leftBox2.transform.Find( Box1 ).GetComponent< UIButton >();
            if( _type == RechargeRankMgr.RankType.Recharge )
                EventDelegate.Add( button.onClick , OnClickRechargeBtn );
            else
                EventDelegate.Add( button.onClick , OnClickConsumeBtn );
            
            startDate = leftBox2.transform.Find( StartTimePath ).GetComponent<UILabel>();
            endDate = leftBox2.transform.Find( EndTimePath ).GetComponent< UILabel >();
            countDownTime = leftBox2.transform.Find( CountDownPath ).GetComponent< UILabel >();
        }
        else
        {
            leftBox1.SetActive( true );
            leftBox2.SetActive( false );

            leftBox1.transform.Find( string.Format( "{0}/{1}" , Box1 , LabelText ) ).GetComponent< UILabel >().text =
                LanUtil.GetLanStr( 129498 );
            EventDelegate.Add( leftBox1.transform.Find( Box1 ).GetComponent< UIButton >().onClick , OnClickRechargeBtn );

            leftBox1.transform.Find( string.Format( "{0}/{1}" , Box2 , LabelText ) ).GetComponent< UILabel >().text
                = LanUtil.GetLanStr( 129499 );
            EventDelegate.Add( leftBox1.transform.Find(Box2).GetComponent<UIButton>().onClick, OnClickConsumeBtn );

            startDate = leftBox1.transform.Find( StartTimePath ).GetComponent<UILabel>();
            endDate = leftBox1.transform.Find( EndTimePath ).GetComponent< UILabel >();
            countDownTime = leftBox1.transform.Find( CountDownPath ).GetComponent< UILabel >();
        }
    }

    /// <summary>
    /// It has to be given the count and type that SetLeftBox recorded; otherwise the removed
    /// handler would not match the added one, and a rebuild would leave two handlers on the same
    /// button.
    /// </summary>
    void RemoveOldLeftBoxSetting( int num , RechargeRankMgr.RankType _type )
    {
        if( num == 1 )
        {
            UIButton button = leftBox2.transform.Find(Box1).GetComponent<UIButton>();
            if( _type == RechargeRankMgr.RankType.Recharge )
                EventDelegate.Remove( button.onClick , OnClickRechargeBtn );
            else
                EventDelegate.Remove( button.onClick , OnClickConsumeBtn );
        }
        else
        {
            EventDelegate.Remove(leftBox1.transform.Find(Box1).GetComponent<UIButton>().onClick,OnClickRechargeBtn);
            EventDelegate.Remove( leftBox1.transform.Find(Box2).GetComponent<UIButton>().onClick,OnClickConsumeBtn);
        }
        // Cleared so the next SetLeftBox call builds the layout again.
        leftBoxInit = false;
    }
    #endregion
}
