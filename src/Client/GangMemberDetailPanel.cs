/*
 * Shows one gang member's details; the opener passes that member's player id as the open
 * parameter. When the panel starts opening, it reads the member record from GangManager and fills
 * the labels, the kick button, the chat, friend and blacklist buttons, and a reusable pool of
 * character entries. Gang events for kick results and member changes, and friend-manager events
 * for relationship updates, refresh the affected parts while the panel is open. Kicking and
 * blacklisting go through a yes/no confirmation, and their results appear as simple tips.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent( typeof(OpenClosePanel) )]
public class GangMemberDetailPanel : MonoBehaviour 
{
	public UIButton closeBtn;
	public UIButton kickBtn;
	public UIButton chatBtn;
	public UIButton addFriendBtn;
	public UIButton addBlackBtn;
	public GameObject blackObj;
	
	public UILabel playerName;
	public UILabel playerLevel;
	public UILabel totalFightPower;
	public UILabel vipLevel;		
	public UILabel totalActivePoints;
	public UILabel joinActivityTimes;
	
	public UILabel gangBuildPointLab;
	public UILabel gangExpLab;
	
	public UIGrid grid;
	public UIScrollView scrollView;
	public CharacterBriefInfo template_characterInfo;
	
	/// <summary>
	/// 踢出玩家和聊天按键的布局，踢出角色和添加好友、黑名单时
	/// 隐藏了就需要重新排序布局（只有在该界面是玩家自己的时候需要）
	/// </summary>
	public UIGrid kickChatBtnGrid;
	
	private OpenClosePanel _selfOpenClosePanel;
	/// <summary>
	/// Set only when the panel starts opening; every button action and event filter uses it.
	/// </summary>
	private long _playerId;
	/// <summary>
	/// Pool of character entries that is reused across opens; the template is its first entry and
	/// extra clones are added on demand.
	/// </summary>
	private List<CharacterBriefInfo> listOnPanel = new List<CharacterBriefInfo>();
	/// <summary>
	/// Cached for the chat whisper target and the confirmation texts.
	/// </summary>
	private string _playerName = string.Empty;
	/// <summary>
	/// True when the member's OfflineTime is -1; it decides whether the chat button is enabled.
	/// </summary>
	private bool _isOnline = true;

	void Awake()
	{
		if( closeBtn == null ||
			kickBtn == null ||
			chatBtn == null ||
			playerName == null ||
			playerLevel == null ||
			totalFightPower == null ||
			vipLevel == null ||
			totalActivePoints == null ||
			joinActivityTimes == null ||
			grid == null ||
			scrollView == null ||
			template_characterInfo == null ||
			gangBuildPointLab == null ||
			gangExpLab == null )
		{
			if( Global.DEBUG )
			{
				Debug.LogError( "Bind Error: bind objects can not be null." );
			}
			return;
		}
		
		_selfOpenClosePanel = GetComponent<OpenClosePanel>();
		_selfOpenClosePanel.OnOpenStartEvent += OnStartOpenPanel;
		GangManager gangMgr = Singleton<GameManager>.Instance.GangMgr;
		gangMgr.OnKickPlayerResultEvent += OnKickPlayerResult;
		gangMgr.OnSingleGangMemberInfoChangeEvent += OnSingleGangMemberInfoChange;
		EventDelegate.Add( closeBtn.onClick, OnCloseClick );
		EventDelegate.Add( kickBtn.onClick, OnKickClick );
		EventDelegate.Add( chatBtn.onClick, OnChatClick );
		EventDelegate.Add( addFriendBtn.onClick, OnAddFriendClick );
		EventDelegate.Add( addBlackBtn.onClick, OnBlackClick );
		// Registering the template means the first character reuses it instead of a clone.
		listOnPanel.Add( template_characterInfo );
		
		// 监听好友逻辑管理器
		FriendMgr friendMgr = Singleton<GameManager>.Instance.FriendMgr;
		// Relationship changes can alter which buttons apply, so all three friend events feed
		// UpdateFriendRelationshipBtnState.
		friendMgr.OnRelationshipListRefreshEvent += OnRelationshipListRefresh;
		friendMgr.OnAddRelationshipEvent += OnAddRelationship;
		friendMgr.OnRemoveRelationshipEvent += OnRemoveRelationship;
	}
	
	void OnDestroy()
	{
		if( _selfOpenClosePanel != null )
		{
			_selfOpenClosePanel.OnOpenStartEvent -= OnStartOpenPanel;
		}
		
		GameManager gameMgr = Singleton<GameManager>.Instance;
		if( gameMgr != null )
		{
			gameMgr.GangMgr.OnKickPlayerResultEvent -= OnKickPlayerResult;
			gameMgr.GangMgr.OnSingleGangMemberInfoChangeEvent -= OnSingleGangMemberInfoChange;
			
			FriendMgr friendMgr = gameMgr.FriendMgr;
			friendMgr.OnRelationshipListRefreshEvent -= OnRelationshipListRefresh;
			friendMgr.OnAddRelationshipEvent -= OnAddRelationship;
			friendMgr.OnRemoveRelationshipEvent -= OnRemoveRelationship;
		}
	}
	
	private void OnStartOpenPanel( object param )
	{
		// The open parameter must be a boxed long; any other type makes this cast throw.
		_playerId = (long)param;
		UpdateMemberDetailInfo();
	}
	
	private void OnCloseClick()
	{
		_selfOpenClosePanel.ClosePanel();
	}
	// 打开聊天面板并选中切换到私聊界面所指定的选中角色
	private void OnChatClick()
	{
		Singleton<UIManager>.Instance.OpenPanel( PanelType.ChatPanel, false );
		Singleton<GameManager>.Instance.ChatMgr.SelectWhisperPlayer( _playerName );
		_selfOpenClosePanel.Close( false );
	}
	
	private void OnKickClick()
	{
		// KickPlayer receives the user's answer from the confirmation dialog.
		Singleton<AlertMgr>.Instance.OpenYesOrNoPanel( string.Format( LanUtil.GetLanStr( 4668 ), _playerName ), KickPlayer );
	}
	
	private void KickPlayer( bool yesOrNo )
	{
		if( yesOrNo )
		{
			// Only sends the request; the outcome comes back through OnKickPlayerResult.
			Singleton<GameManager>.Instance.GangMgr.KickOutMember( _playerId );
		}
	}
	 // 踢除玩家结果
	private void OnKickPlayerResult( GangOperationResult result )
	{
		switch( result )
		{
		case GangOperationResult.Success:
			Singleton<AlertMgr>.Instance.OpenSimpleTips( LanUtil.GetLanStr( 4602 ) );
			break;
			
		case GangOperationResult.NoLimit:
			Singleton<AlertMgr>.Instance.OpenSimpleTips( LanUtil.GetLanStr( 4603 ) );
			break;
			
		case GangOperationResult.PlayerNotExist:
			Singleton<AlertMgr>.Instance.OpenSimpleTips( LanUtil.GetLanStr( 4604 ) );
			break;
		}
		// The panel closes after every result, including results that show no tip.
		_selfOpenClosePanel.ClosePanel();
	}
	
	private void OnSingleGangMemberInfoChange( GangMemberInfo memberInfo )
	{
		// Ignores changes for other members and changes that arrive while the panel is closed.
		if( _selfOpenClosePanel.IsOpened == false || _playerId != memberInfo.PlayerId ) return;
		
		UpdateMemberDetailInfo();
	}
	
	private void UpdateMemberDetailInfo()
	{
		GangMemberInfo memberInfo = Singleton<GameManager>.Instance.GangMgr.GetGangMemberInfoByPlayerID( _playerId );
		_playerName = memberInfo.Name;
		playerName.text = _playerName;
		playerLevel.text = string.Format( LanUtil.GetLanStr( 4647 ), memberInfo.Level );
		totalFightPower.text = memberInfo.FightPower.ToString();
		vipLevel.text = string.Format( LanUtil.GetLanStr( 4647 ), memberInfo.Vip );
		totalActivePoints.text = memberInfo.TotalActive.ToString();
		joinActivityTimes.text = memberInfo.ActiviyTimes.ToString();
		gangBuildPointLab.text = memberInfo.GangBuildPoint.ToString();
		gangExpLab.text = memberInfo.GangExp.ToString();
		// Must be set before UpdateTitle, because the chat button's enabled state reads it.
		_isOnline = ( memberInfo.OfflineTime == -1 );
		
		UpdateTitle();
		UpdateCharacterList( memberInfo.GetCharacters() );
	}
	
	/// <summary>
	/// 更新踢出、好友按钮的显示
	/// </summary>
	private void UpdateTitle()
	{
		GameManager gameMgr = Singleton<GameManager>.Instance;
		long mainPlayerId = gameMgr.MainPlayer.PlayerInfo.PlayerId;
		// The kick button appears only when the local player is captain and is viewing someone
		// other than themselves.
		if( gameMgr.GangMgr.SelfIsCaptain() && _playerId != mainPlayerId )
		{
			kickBtn.gameObject.SetActive( true );
		}
		else
		{
			kickBtn.gameObject.SetActive( false );
		}
		
		UpdateFriendRelationshipBtnState();
	}
	
	/// <summary>
	/// 更新角色信息
	/// </summary>
	private void UpdateCharacterList( List<CharacterSyncInfo> list )
	{
		// Declared outside the loop so that afterwards it holds the number of entries in use. For
		// example, 3 characters with a pool of 5 fill entries 0 to 2 and hide 3 and 4, while a
		// pool of 1 gains two clones.
		int i = 0;
		for( ; i < list.Count; i++ )
		{
			CharacterBriefInfo characterItem;
			CharacterSyncInfo info = list[i];
			if( i < listOnPanel.Count )
			{
				characterItem = listOnPanel[ i ];
			}
			else
			{
				characterItem = UnityEngine.Object.Instantiate( template_characterInfo ) as CharacterBriefInfo;
				// The clone is parented to the grid, and the template's local scale is copied so
				// it matches the other entries.
				characterItem.transform.parent = grid.transform;
				characterItem.transform.localScale = template_characterInfo.transform.localScale;
				listOnPanel.Add( characterItem );
			}

			characterItem.gameObject.SetActive( true );
			characterItem.Init( info.CharacterId, info.Fighting, info.StageLevel, info.GrowthLevel );
		}

		if( i < listOnPanel.Count )
		{
			for( int j = i; j < listOnPanel.Count; j++ )
			{
				listOnPanel[ j ].gameObject.SetActive( false );
			}
		}

		// 重新排序
		grid.Reposition();
		// The grid is laid out first, then the scroll view is reset so it starts at the first
		// entry.
		scrollView.ResetPosition();
	}
	
	////加为黑名单
	private void OnBlackClick()
	{
		FriendMgr friendMgr = Singleton<GameManager>.Instance.FriendMgr;
		// Whether the member is already a friend only changes which confirmation text is shown;
		// both texts lead to ConfirmAddBlack.
		bool inFriendList = friendMgr.IsInRelationshipList( RelationshipType.FriendsList, _playerId );
		
		if( inFriendList == false )
		{
			Singleton<AlertMgr>.Instance.OpenYesOrNoPanel( string.Format( LanUtil.GetLanStr( 5007 ), _playerName ), ConfirmAddBlack );
		}
		else
		{
			Singleton<AlertMgr>.Instance.OpenYesOrNoPanel( LanUtil.GetLanStr( 129367 ), ConfirmAddBlack );
		}
	}
	
	private void ConfirmAddBlack( bool yesOrNo )
	{
		if( yesOrNo )
		{
			// The result is returned directly; only ExceedMaxCount and AlreadyExist show a tip.
			AddRelationshipResult result = Singleton<GameManager>.Instance.FriendMgr.AddRelationshipPlayer( RelationshipType.BlackList, _playerId );
			if( result != AddRelationshipResult.Success )
			{
				AlertMgr alertMgr = Singleton<AlertMgr>.Instance;
				if( result == AddRelationshipResult.ExceedMaxCount )
				{
					alertMgr.OpenSimpleTips( LanUtil.GetLanStr( 5049 ) );
				}
				else if( result == AddRelationshipResult.AlreadyExist )
				{
					alertMgr.OpenSimpleTips( LanUtil.GetLanStr( 5050 ) );
				}
			}
		}
	}
	
	//加为好友
	private void OnAddFriendClick()
	{
		FriendMgr friendMgr = Singleton<GameManager>.Instance.FriendMgr;
		bool inBlackList = friendMgr.IsInRelationshipList( RelationshipType.BlackList, _playerId );
		
		// A blacklisted player cannot be added as a friend; a tip is shown instead.
		if( inBlackList )
		{
			Singleton<AlertMgr>.Instance.OpenSimpleTips( LanUtil.GetLanStr( 129362 ) );
		}
		else
		{
			AddRelationshipResult result = Singleton<GameManager>.Instance.FriendMgr.AddRelationshipPlayer( RelationshipType.FriendsList, _playerId );
			if( result != AddRelationshipResult.Success )
			{
				AlertMgr alertMgr = Singleton<AlertMgr>.Instance;
				if( result == AddRelationshipResult.ExceedMaxCount )
				{
					// Other failure results show no tip.
					alertMgr.OpenSimpleTips( LanUtil.GetLanStr( 129366 ) );
				}
			}
		}
	}
	
	private void OnRelationshipListRefresh()
	{
		if( _selfOpenClosePanel.IsOpened == false )
			return;
		
		UpdateFriendRelationshipBtnState();
	}
	
	private void OnAddRelationship( RelationshipType type, AddRelationshipResult result )
	{
		// Failed additions are ignored because they leave the lists unchanged.
		if( _selfOpenClosePanel.IsOpened == false || result != AddRelationshipResult.Success )
			return;
		
		UpdateFriendRelationshipBtnState();
	}
	
	private void OnRemoveRelationship( RelationshipType type, RemoveRelationshipResult result )
	{
		if( _selfOpenClosePanel.IsOpened == false || result != RemoveRelationshipResult.Success )
			return;
		
		UpdateFriendRelationshipBtnState();
	}
	
	/// <summary>
	/// 更新聊天布局以及好友按钮
	/// </summary>
	private void UpdateFriendRelationshipBtnState()
	{
		GameManager gameMgr = Singleton<GameManager>.Instance;
		FriendMgr friendMgr = gameMgr.FriendMgr;
		bool inBlackList = friendMgr.IsInRelationshipList( RelationshipType.BlackList, _playerId );
		bool inFriendList = friendMgr.IsInRelationshipList( RelationshipType.FriendsList, _playerId );
		bool isMainPlayer = ( _playerId == Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.PlayerId );
		
		// Viewing yourself: chat stays visible but disabled, and the friend and blacklist controls
		// are hidden.
		if( isMainPlayer )
		{
			chatBtn.gameObject.SetActive( true );
			chatBtn.isEnabled = false;
			addBlackBtn.gameObject.SetActive( false );
			addFriendBtn.gameObject.SetActive( false );
			blackObj.gameObject.SetActive( false );
		}
		else if( inBlackList == false && inFriendList == false )
		{
			long mainId = Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.PlayerId;
			chatBtn.gameObject.SetActive( true );
			// Neither friend nor blacklisted: both add buttons are shown, and chat is enabled only
			// while the member is online.
			chatBtn.isEnabled = _isOnline && ( _playerId != mainId );
			addBlackBtn.gameObject.SetActive( true );
			addFriendBtn.gameObject.SetActive( true );
			blackObj.gameObject.SetActive( false );
		}
		else if( inBlackList )
		{
			// Blacklisted: chat and both add buttons are hidden, and the blacklist marker is
			// shown.
			chatBtn.gameObject.SetActive( false );
			addBlackBtn.gameObject.SetActive( false );
			addFriendBtn.gameObject.SetActive( false );
			blackObj.gameObject.SetActive( true );
		}
		else
		{
			// Friend only: chat is enabled when online and blacklisting stays available, but
			// adding as a friend is hidden.
			chatBtn.gameObject.SetActive( true );
			chatBtn.isEnabled = _isOnline;
			addBlackBtn.gameObject.SetActive( true );
			addFriendBtn.gameObject.SetActive( false );
			blackObj.gameObject.SetActive( false );
		}
		
		// Button visibility may have changed, so the button grid is laid out again.
		kickChatBtnGrid.Reposition();
	}
}
