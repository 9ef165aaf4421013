/*
 * Shows the gang log as a text list. When the panel starts opening, it limits the list's kept
 * paragraphs to the configured maximum log count, scrolls back to the top, and rebuilds the text.
 * The log manager's change event triggers the same rebuild, but only while the panel is open. The
 * close button closes the panel through its OpenClosePanel.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class GangLogPanel : MonoBehaviour
{
	public UIButton closeBtn;
	public UITextList textList;
	
	private OpenClosePanel _selfOpenClosePanel;
	
	void Awake()
	{
		if( closeBtn == null ||
			textList == null )
		{
			if( Global.DEBUG )
			{
				Debug.LogError( "Bind Error: bind objects can not be null." );
			}
			return;
		}
		
		_selfOpenClosePanel = GetComponent<OpenClosePanel>();
		_selfOpenClosePanel.OnOpenStartEvent += OnOpenPanelStart;
		GangLogMgr logMgr = Singleton<GameManager>.Instance.GangMgr.GangLogMgr;
		logMgr.OnGangLogChangeEvent += UpdateLog;
		
		EventDelegate.Add( closeBtn.onClick, OnCloseClick );
	}
	
	void OnDestroy()
	{
		if( _selfOpenClosePanel != null )
		{
			_selfOpenClosePanel.OnOpenStartEvent -= OnOpenPanelStart;
		}
		
		GameManager gameMgr = Singleton<GameManager>.Instance;
		if( gameMgr != null )
		{
			gameMgr.GangMgr.GangLogMgr.OnGangLogChangeEvent -= UpdateLog;
		}
	}
	
	private void OnOpenPanelStart( object param )
	{
		int maxLogCount = Singleton<ConfigManager>.Instance.GangSetting.MaxLogCount;
		// UITextList keeps at most this many paragraphs, which caps the displayed entries at the
		// configured log count.
		textList.paragraphHistory = maxLogCount;
		textList.scrollValue = 0;
		UpdateLog();
	}
	
	private void OnCloseClick()
	{
		_selfOpenClosePanel.ClosePanel();
	}
	
	private void UpdateLog()
	{
		if( _selfOpenClosePanel.IsOpened == false ) return;
		
		GangLogMgr logMgr = Singleton<GameManager>.Instance.GangMgr.GangLogMgr;
		List<GangEventInfo> logList = logMgr.GangLogList;
		// The list is cleared first so each rebuild shows the current log exactly once.
		textList.Clear();
		// Walks from the last log entry to the first, so the last entry is added first.
		for( int i = logList.Count - 1; i >= 0 ; i-- )
		{
			string s = logMgr.GetLogString( logList[i] );
			// Entries whose formatted string is null or empty are not shown.
			if( string.IsNullOrEmpty( s ) == false )
			{
				textList.Add( s );
			}
		}
	}
}
