/*
 * Pauses a reward grid's repositioning while a character panel is shown for an item whose soul
 * pieces are enough, and resumes it once that panel finishes closing. Awake subscribes to the
 * panel's close event and OnDestroy unsubscribes, so SetItemInfo should fill the icon before the
 * object is enabled.
 */
using UnityEngine;

public class CharacterPause : MonoBehaviour
{
	public UIGridSpecControl gridControl;
	public ItemIconInfo item;
	private OpenClosePanel _characterShowPanel;

	void Awake( )
	{
		// Without both bindings the panel is never fetched, so its close event never reaches this
		// object.
		if( item == null || gridControl == null )
		{
			if( Global.DEBUG ) Debug.LogWarning( "character pause bind errors" );
			return;
		}

		_characterShowPanel = Singleton<UIManager>.Instance.GetPanel( PanelType.CharacterShowingPanel );
		_characterShowPanel.OnCloseFinishedEvent += OnCharacterShowPanelClosed;
	}

	void OnDestroy()
	{
		if( _characterShowPanel != null )
		{
			_characterShowPanel.OnCloseFinishedEvent -= OnCharacterShowPanelClosed;
		}
	}

	public void SetItemInfo( LotteryRewardItem itemInfo )
	{
		item.SetItem( IconSystemId.Item, itemInfo.ItemId, itemInfo.ItemCount, 0 );
	}

	void OnEnable()
	{
		// Only acts while the grid is mid-reposition.
		if( !gridControl.Grid.IsRepositioning ) return;


		int itemId = item.ItemId;
		int count = item.ItemCount;
		bool enoughForAwake = LotteryMgr.IsEnoughSoulPieces( itemId, count );

		if( enoughForAwake )
		{
			// Repositioning stays paused until OnCharacterShowPanelClosed calls ResumeReposition.
			gridControl.PauseReposition( -1 );
			_characterShowPanel.Open( false, new SoulPieceInfo( itemId,count,true,true ) );
		}

	}

	void OnCharacterShowPanelClosed()
	{
		// While this object is inactive, the grid is left paused.
		if( !gameObject.activeInHierarchy )
			return;

		gridControl.ResumeReposition();
	}
}
