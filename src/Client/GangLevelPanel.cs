/*
 * Shows the gang's flag, its current and next level, experience progress toward the next level,
 * and a scrolled list of privilege items, one per level from 0 up to the maximum. Awake builds
 * that list once by cloning the template item, and names each item with its level so the grid's
 * custom sort orders them numerically. Each time the panel starts opening, it refreshes the
 * current-level markers and the base info, then scrolls to the current level. Level-change events
 * repeat that refresh only while the panel is open, and Level attribute changes refresh only the
 * base info.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class GangLevelPanel : MonoBehaviour
{
	// Editor
	public GangFlagInfo gangFlagIco;
	public UILabel gangCurLevelLab;
	public UILabel gangNextLevelLab;
	public UILabel expProgressLab;
	public UIProgressBar progress;
	public GameObject maxLevelTagObj;
	public GameObject noMaxLevelTagObj;
	public UIGrid grid;
	public GangLevelPriviegeItem templateItem;
	public UIScrollView uiScrollView;
	/// <summary>
	/// Scroll offset for one item; TurnCurGangLevelItem multiplies it by the target level.
	/// </summary>
	public float descItemMoveDistance;	
	
	/// <summary>
	/// Holds the template at index 0 followed by clones for levels 1 to max, so an item's index
	/// equals its level.
	/// </summary>
	private List<GangLevelPriviegeItem> _itemList;
	private OpenClosePanel _openClosePanel;


	void Awake()
	{
		// If any binding is missing, Awake returns before subscribing to events and before
		// building items, so the panel never refreshes.
		if( gangFlagIco == null ||
			gangCurLevelLab == null ||
			gangNextLevelLab == null ||
			expProgressLab == null ||
			progress == null ||
			maxLevelTagObj == null ||
			noMaxLevelTagObj == null ||
			grid == null ||
			templateItem == null ||
			uiScrollView == null )
		{
			if( Global.DEBUG )
			{
				Debug.LogWarning( "GangLevelPanel bind error" );
			}
			return;
		}
		
		_openClosePanel = GetComponent<OpenClosePanel>();
		_openClosePanel.OnOpenStartEvent += OnPanelStartOpen;
		
		GameManager gameMgr = Singleton<GameManager>.Instance;
		gameMgr.GangLevelMgr.OnGangLevelChangeEvent += OnGangLevelChange;
		gameMgr.GangMgr.OnGangAttributeChangeEvent += OnGangAttributeChange;
		
		// Building the items reads MaxGangLevel from the GangLevelMgr, so that manager must be
		// ready when Awake runs.
		InitGangLevelPrivilegeItem();
	}

	void OnDestroy()
	{
		GameManager gameMgr = Singleton<GameManager>.Instance;
		if( gameMgr != null )
		{
			gameMgr.GangLevelMgr.OnGangLevelChangeEvent -= OnGangLevelChange;
			gameMgr.GangMgr.OnGangAttributeChangeEvent -= OnGangAttributeChange;
		}
	}
	
	private void OnPanelStartOpen( object param )
	{
		UpdateCurLevelTag();
		UpdateBaseInfo();
		TurnCurGangLevelItem();
	}
	
	private void OnGangLevelChange()
	{
		// A closed panel is skipped here, because OnPanelStartOpen runs the same refresh on the
		// next open.
		if( _openClosePanel.IsOpened == false )
			return;
		
		UpdateCurLevelTag();
		UpdateBaseInfo();
		TurnCurGangLevelItem();
	}
	
	private void OnGangAttributeChange( GangAttribute type )
	{
		if( _openClosePanel.IsOpened == false ||
			type != GangAttribute.Level )
			return;
		UpdateBaseInfo();
	}
	
	private void InitGangLevelPrivilegeItem()
	{
		// SortItem orders the children by their names, which must all parse as integers.
		grid.sorting = UIGrid.Sorting.Custom;
		grid.onCustomSort = SortItem;
		_itemList = new List<GangLevelPriviegeItem>();
		Transform templateTran = templateItem.transform;
		// The template is not hidden; it becomes the level 0 entry and is named "0" for the sort.
		_itemList.Add( templateItem );
		templateItem.InitGangLevelInfo( 0 );	// 增加默认帮会等级
		templateItem.name = "0";
		Transform parentTran = grid.transform;
		int maxGangLevel = Singleton<GameManager>.Instance.GangLevelMgr.MaxGangLevel;
		// The bound is inclusive, so a maximum of 5 yields six items in total, covering levels 0
		// to 5.
		for( int i = 1; i <= maxGangLevel; i++ )
		{
			GangLevelPriviegeItem newItem = GameObject.Instantiate( templateItem, templateTran.position, templateTran.rotation ) as GangLevelPriviegeItem;
			Transform newItemTran = newItem.transform;
			// Setting transform.parent keeps the world transform, so local scale and rotation are
			// reset afterwards to match the template.
			newItemTran.parent = parentTran;
			newItemTran.localScale = Vector3.one;
			newItemTran.localRotation = templateTran.localRotation;
			newItem.InitGangLevelInfo( i );
			newItem.name = i.ToString();
			_itemList.Add( newItem );
		}
		
		// Requests the grid layout on its next update, after all clones exist.
		grid.repositionNow = true;
	}

	private void UpdateCurLevelTag()
	{
		for( int i = 0; i < _itemList.Count; i++ )
		{
			_itemList[i].UpdateCurGangLevelTag();
		}
	}
	
	private void UpdateBaseInfo()
	{
		int gangLogo = Singleton<GameManager>.Instance.GangMgr.GangDetail.Info.Flag;
		gangFlagIco.Init( gangLogo );
		
		GangLevelMgr gangLevelMgr = Singleton<GameManager>.Instance.GangLevelMgr;
		// At max level the level and exp labels are left untouched and the bar is shown full.
		if( gangLevelMgr.IsMaxLevel() )
		{
			maxLevelTagObj.SetActive( true );
			noMaxLevelTagObj.SetActive( false );
			progress.value = 1f;
		}
		else
		{
			maxLevelTagObj.SetActive( false );
			noMaxLevelTagObj.SetActive( true );
			
			int curGangLevel = gangLevelMgr.GangLevel;
			gangCurLevelLab.text = string.Format( LanUtil.GetLanStr( 4506 ), curGangLevel );
			gangNextLevelLab.text = string.Format( LanUtil.GetLanStr( 4506 ), curGangLevel + 1 );
			int curExpBalance = gangLevelMgr.GetCurExpBalance();
			int neededExp = gangLevelMgr.GetRequireExpToUpgrade( curGangLevel, curGangLevel + 1 );
			expProgressLab.text = string.Format( LanUtil.GetLanStr( 4686 ), curExpBalance, neededExp );
			
			// For example, a balance of 300 out of 1200 needed gives a bar value of 0.25.
			progress.value = (float)curExpBalance / (float)neededExp;
		}
	}
	
	private static int SortItem( Transform a, Transform b )
	{
		int levelA = Convert.ToInt32( a.name );
		int levelB = Convert.ToInt32( b.name );
		
		return levelA.CompareTo( levelB );
	}
	
	private void TurnCurGangLevelItem()
	{
		GangLevelMgr gangLevelMgr = Singleton<GameManager>.Instance.GangLevelMgr;
		int curGangLevel = gangLevelMgr.GangLevel;
		// At max level the view scrolls to the item one before the current level; with a max of 10
		// it shifts by 9 items.
		if( gangLevelMgr.IsMaxLevel() )
		{
			curGangLevel -= 1;
		}
		
		// Resetting first makes the move absolute: level 3 with a distance of 200 ends at x = -600
		// from the start.
		uiScrollView.ResetPosition();
		uiScrollView.MoveRelative( new Vector3( -descItemMoveDistance * curGangLevel, 0 ) );
	}
}
