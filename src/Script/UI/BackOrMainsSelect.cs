/*
 * Wires optional back and main buttons for a panel. Back opens the previous panel and then closes
 * this one; main closes this one and opens the main panel if the scene has a MainSceneUIManager.
 */
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class BackOrMainsSelect : MonoBehaviour 
{
	public UIButton btnBack;
	public UIButton btnMain;

	OpenClosePanel _openClosePanel;
	
	void Awake()
	{
		_openClosePanel = GetComponent<OpenClosePanel>();
		if(btnBack != null)
		{
			EventDelegate.Add(btnBack.onClick,OnReturnToPreviousPanel);
		}
		if(btnMain != null)
		{
			EventDelegate.Add(btnMain.onClick,OnOpenMainPanel);
		}
	}

	void OnReturnToPreviousPanel()
	{
		// OpenPrePanel is given this panel before it is closed.
		Singleton<UIManager>.Instance.OpenPrePanel(_openClosePanel, false, null);
		_openClosePanel.Close(false);
	}

	void OnOpenMainPanel()
	{
		_openClosePanel.ClosePanel();
		MainSceneUIManager uiMgr = SceneSingleton<MainSceneUIManager>.Instance;
		if (uiMgr != null)
		{
			uiMgr.OpenMainPanel();
		}
	}
}
