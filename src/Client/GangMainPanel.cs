/*
 * Acts as the gang screen container and switches between the join sub-panel and the detail
 * sub-panel depending on whether the player has a gang. When it starts opening without a gang, it
 * first requests the joinable gang list and then picks a sub-panel. Gang detail changes and
 * quitting a gang make the same choice again, but only while open. The contribution object is
 * shown only alongside the detail sub-panel. The home button closes the whole gang panel through
 * the scene UI manager.
 */
using UnityEngine;

[RequireComponent( typeof(OpenClosePanel) )]
public class GangMainPanel : MonoBehaviour
{
	public UIButton goHomeBtn;
	
	public GameObject contributonObj;
	
	private OpenClosePanel _selfOpenClosePanel;
	
	void Awake()
	{
		if( goHomeBtn == null ||
			contributonObj == null )
		{
			if( Global.DEBUG )
			{
				Debug.LogError( "Bind Error: bind objects can not be null." );
			}
			return;
		}
		
		_selfOpenClosePanel = GetComponent<OpenClosePanel>();
		_selfOpenClosePanel.OnOpenStartEvent += OnPanelStartOpen;
		GangManager gangMgr = Singleton<GameManager>.Instance.GangMgr;
		gangMgr.OnGangDetailChangeEvent += UpdatePanelState;
		gangMgr.OnQuitGangEvent += OnQuitGang;
		
		EventDelegate.Add( goHomeBtn.onClick, OnOpenMainPanel );
	}
	
	void OnDestroy()
	{
		if( _selfOpenClosePanel != null )
		{
			_selfOpenClosePanel.OnOpenStartEvent -= OnPanelStartOpen;
		}
		
		GameManager gameMgr = Singleton<GameManager>.Instance;
		if( gameMgr != null )
		{
			gameMgr.GangMgr.OnGangDetailChangeEvent -= UpdatePanelState;
			gameMgr.GangMgr.OnQuitGangEvent -= OnQuitGang;
		}
	}
	
	void OnPanelStartOpen( object param )
	{
		GangManager gangMgr = Singleton<GameManager>.Instance.GangMgr;
		if( gangMgr.HasGang == false )
		{
			// The joinable list is requested before the sub-panel is chosen, and only when the
			// player has no gang.
			gangMgr.GangJoinMgr.RequestJoinableGangList();
		}
		UpdatePanelState();
	}
	
	public void OpenGangDetailPanel()
	{
		contributonObj.SetActive( true );
		UIManager uiMgr = Singleton<UIManager>.Instance;
		// Each switch closes the other sub-panel before opening its own, so only one of the two is
		// open.
		uiMgr.ClosePanel( PanelType.GangJoinPanel, false );
		uiMgr.OpenPanel( PanelType.GangDetailPanel );
	}
	
	public void OpenJoinGangPanel()
	{
		contributonObj.SetActive( false );
		UIManager uiMgr = Singleton<UIManager>.Instance;
		uiMgr.ClosePanel( PanelType.GangDetailPanel, false );
		uiMgr.OpenPanel( PanelType.GangJoinPanel );
	}
	
	private void OnQuitGang( long gangId )
	{
		UpdatePanelState();
	}
	
	private void UpdatePanelState()
	{
		// While closed nothing is switched; OnPanelStartOpen makes the choice when the panel
		// opens.
		if( _selfOpenClosePanel.IsOpened == false )
			return;
			
		GangManager gangMgr = Singleton<GameManager>.Instance.GangMgr;
		if( gangMgr.HasGang )
		{
			OpenGangDetailPanel();
		}
		else
		{
			OpenJoinGangPanel();
		}
	}
	
	private void OnOpenMainPanel()
	{
		MainSceneUIManager mainSceneUIMgr = SceneSingleton<MainSceneUIManager>.Instance;
		// The scene-level manager can be null, in which case the button does nothing.
		if( mainSceneUIMgr != null )
		{
			mainSceneUIMgr.ClosePanel( PanelType.GangPanel );
		}
	}
}
