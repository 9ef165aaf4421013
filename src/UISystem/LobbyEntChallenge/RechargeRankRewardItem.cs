/*
 * Shows one reward row: a rank tag, an optional player name and a grid of item icons. The panel
 * first calls InitValue with the reward, then SetRewardPlayer with a name, which takes effect only
 * when the row's two levels are equal. The icon grid grows by cloning the first icon found under
 * it.
 */
using UnityEngine;
using System.Collections.Generic;

public class RechargeRankRewardItem : MonoBehaviour 
{
    public UILabel rank;
    public UILabel labelName;
    public UIGrid itemGrid;

    private ItemIconInfo _templateIcon;
    private bool needShowName;
    private List< ItemIconInfo > _iconList = new List<ItemIconInfo>();
    private List< ItemInfo > _itemList = new List< ItemInfo >();

	void Awake () 
	{
	    if( rank == null || labelName == null || itemGrid == null )
	    {
		    if( Global.DEBUG )
		        Debug.LogError( "RechargeRankRewardItem component not bind!" );
	    }
        // The icons already under the grid are reused first, and the first of them serves as the
        // template for clones.
        itemGrid.GetComponentsInChildren< ItemIconInfo >( _iconList );
        _templateIcon = _iconList[0];
    }

    void OnDestroy()
    {
        
    }

    public void InitValue( RankingReward reward )
    {
        rank.text = reward.Tag;
        List< int > levels = reward.GetLevel();
        // Two levels are expected; with equal values such as [3,3] the name is shown, and with
        // [4,10] it is not.
        if( levels.Count != 2 )
        {
            if( Global.DEBUG )
                Debug.LogWarning( string.Format( "reward levels must 2! by tar -> {0}" , reward.Tag ) );
            // On a bad level list this returns, leaving the previous icons and needShowName as
            // they were.
            return;
        }
        needShowName = levels[0] == levels[1];
        if( needShowName )
            labelName.text = LanUtil.GetLanStr( 129495 );
        _itemList = reward.GetReward();
        UpdateRewards();
    }

    void UpdateRewards()
    {
        ItemIconInfo iconInfo = null;
        int i = 0;
        // Items reuse icons by index and clone the template when there are more items than icons,
        // e.g. five items with three icons add two clones; a later call with two items hides the
        // other three.
        for (; i < _itemList.Count; i++)
        {
            ItemInfo item = _itemList[i];
            if( i < _iconList.Count )
            {
                iconInfo = _iconList[i];
            }
            else
            {
                Transform trans = _templateIcon.transform;
                iconInfo = Instantiate< ItemIconInfo >( _templateIcon , trans.position , trans.rotation );
                // Clones take the template's parent and scale, so the grid lays them out like the
                // originals.
                iconInfo.transform.parent = trans.parent;
                iconInfo.transform.localScale = trans.localScale;
                _iconList.Add( iconInfo );
            }
            iconInfo.SetItem( item.ItemId , item.ItemCount , null , 0 );
            iconInfo.gameObject.SetActive( true );
        }
        for( ; i < _iconList.Count ; i ++ )
        {
            _iconList[i].gameObject.SetActive( false );
        }
        itemGrid.Reposition();
    }

    public void SetRewardPlayer( string nameFormat )
    {
        // Rows that cover a range of ranks keep their existing label.
        if( !needShowName )
            return;
        labelName.text = nameFormat;
    }
}
