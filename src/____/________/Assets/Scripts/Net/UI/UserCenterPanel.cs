/*
 * When opening finishes, closes the game settings panel if a main-scene UI manager exists, then
 * shows the platform user center.
 */
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class UserCenterPanel : MonoBehaviour {
    private OpenClosePanel _openClosePanel;

    void Awake()
    {
        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenFinishedEvent += OnOpenPanelFinished;
    }

    void OnOpenPanelFinished()
    {
        MainSceneUIManager mgr = SceneSingleton<MainSceneUIManager>.Instance;
        // With no manager present, only the user center opens.
        if (mgr != null)
        {
            mgr.ClosePanel(PanelType.GameSettingPanel);
        }
        PlatformUtil.ShowUserCenter();
    }
}
