/*
 * Fills a wrapping list of rank rows with names from the rank manager for the parent panel's rank
 * type and show type. Awake subscribes to the OpenClosePanel's open event and to the wrap
 * content's init, item-list and add-item events, and OnDestroy removes them. The row transforms
 * reported by the wrap content are kept as RechargeRankItem components, and each row is then given
 * a rank number and a name. FlushRankList, run on open, sets MaxIndex to the last name index, or
 * forces a row refresh when it is unchanged.
 */
using UnityEngine;
using System.Collections.Generic;

public class RechargeRankListItem : MonoBehaviour 
{
    public UIWrapContent rankContent;
    public RechargeRankPanel rechargePanel;
    private OpenClosePanel _openClose;

    /// <summary>
    /// Row components indexed by wrapIndex; rebuilt by OnInitItemList and extended by OnAddItem, so
    /// their order follows rankContent.ItemList.
    /// </summary>
    private List< RechargeRankItem > _rechargeRankItemList = new List< RechargeRankItem >();

    void Awake () 
    {
	    // A missing binding is only logged, in debug builds; Awake still goes on to subscribe.
	    if( rankContent == null || rechargePanel == null )
	    {
		    if( Global.DEBUG )
		        Debug.LogError( "RechargeRankListItem component not bind!" );
	    }
        _openClose = GetComponent<OpenClosePanel>();
        _openClose.OnOpenStartEvent += OnOpenStart;
        rankContent.onInitializeItem += OnInitializeItem;
        rankContent.OnInitItemList += OnInitItemList;
        rankContent.OnAddItemEvent += OnAddItem;
    }

    void OnDestroy()
    {
        _openClose.OnOpenStartEvent -= OnOpenStart;
        if( rankContent != null )
        {
            rankContent.onInitializeItem -= OnInitializeItem;
            rankContent.OnInitItemList -= OnInitItemList;
            rankContent.OnAddItemEvent -= OnAddItem;
        }
    }

    /// <summary>
    /// wrapIndex picks the visible row and realIndex the entry in the whole name list; realIndex 0
    /// shows rank 1 with the first name.
    /// </summary>
    void OnInitializeItem( GameObject go,int wrapIndex,int realIndex )
    {
        // Rows are left unchanged while the panel is closed.
        if( !_openClose.IsOpened )
            return;
        RechargeRankBean bean  = 
            Singleton< GameManager >.Instance.RechargeRankMgr.
                GetRankListByTypeAndShowType( rechargePanel.RankType,rechargePanel.ShowType );
        if( bean == null )
        {
            if( Global.DEBUG )
                Debug.LogWarning( string.Format( "bean by rankType ->{0} showType -> {1} is null!" , 
                                                 rechargePanel.RankType , rechargePanel.ShowType ) );
            return;
        }
        List< string > nameList = bean.GetRankNameList();
        _rechargeRankItemList[wrapIndex].SetRankInfo( realIndex + 1 , nameList[realIndex] );
    }

    void OnInitItemList()
    {
        _rechargeRankItemList.Clear();
        List< Transform > items = rankContent.ItemList;
        for (int i = 0; i < items.Count; i++)
        {
            Transform trans = items[i];
            RechargeRankItem rechargeRankItem = trans.GetComponent< RechargeRankItem >();
            _rechargeRankItemList.Add( rechargeRankItem );
        }
    }

    void OnAddItem( Transform item )
    {
        RechargeRankItem rechargeRankItem = item.GetComponent< RechargeRankItem >();
        _rechargeRankItemList.Add( rechargeRankItem );
    }

    void OnOpenStart( object param )
    {
        if( !_openClose.IsOpened )
            return;
        FlushRankList();
    }

    public void FlushRankList()
    {
        RechargeRankBean bean  = 
            Singleton< GameManager >.Instance.RechargeRankMgr.
                GetRankListByTypeAndShowType( rechargePanel.RankType, rechargePanel.ShowType );
        if( bean == null )
        {
            if( Global.DEBUG )
                Debug.LogWarning( string.Format( "bean by rankType ->{0} showType -> {1} is null!" , 
                                                 rechargePanel.RankType , rechargePanel.ShowType ) );
            return;
        }
        List< string > nameList = bean.GetRankNameList();
        //由于i指的wrapIndex是视野可见排行，所以判断50排行是否为空无法判断还在不在就强制刷新
        if( rankContent.MaxIndex == nameList.Count - 1 )
        {
            // The count is the same, so MaxIndex alone would not change; the rows are refreshed
            // explicitly.
            rankContent.ForceUpdateItemList();
        }
        else
        {
            // For example, 50 names give MaxIndex 49, and an empty list gives -1.
            rankContent.MaxIndex = nameList.Count - 1;
        }
    }
}
