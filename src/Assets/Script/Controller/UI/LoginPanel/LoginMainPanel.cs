/*
 * Coordinates the three login-stage panels and the shared login background. At level start the
 * login panel opens and the server-list and create-character panels close, all with true passed.
 * When a level starts loading, all three close with the default argument. The child panels call
 * the Open methods to switch stages.
 */
using UnityEngine;

public class LoginMainPanel : MonoBehaviour
{
    public GameObject loginBackGround;
    public OpenClosePanel loginPanel;
    public OpenClosePanel serverPanel;
    public OpenClosePanel createCharacterPanel;

    void Awake()
    {
        LoginManager loginMgr = Singleton<LoginManager>.Instance;
        loginMgr.OnLoginStateChangedEvent += OnLoginStateChanged;

        LevelManager levelMgr = Singleton<LevelManager>.Instance;
        levelMgr.LevelStartEvent += OnLevelStart;
        levelMgr.LevelStartLoadingEvent += OnLevelStartLoading;

    }

    void OnDestroy()
    {
        LoginManager loginMgr = Singleton<LoginManager>.Instance;
        if (loginMgr != null)
        {
            loginMgr.OnLoginStateChangedEvent -= OnLoginStateChanged;
        }

        LevelManager levelMgr = Singleton<LevelManager>.Instance;
        if (levelMgr != null)
        {
            levelMgr.LevelStartEvent -= OnLevelStart;
            levelMgr.LevelStartLoadingEvent -= OnLevelStartLoading;
        }
    }

    void OnLevelStart()
    {
        loginPanel.Open(true);
        serverPanel.Close(true);
        createCharacterPanel.Close(true);
    }

    void OnLevelStartLoading(string level)
    {
        loginPanel.Close();
        serverPanel.Close();
        createCharacterPanel.Close();
    }

    void OnLoginStateChanged(LoginState state)
    { 
        
    }

    public void OpenLoginPanel()
    {
        // The background is shown for the login and server-list stages.
        loginBackGround.SetActive(true);
        loginPanel.Open();
    }

    public void OpenServerListPanel()
    {
        loginBackGround.SetActive(true);
        serverPanel.Open();
    }

    public void OpenCreatePlayerPanel()
    {
        // Character creation is the only stage that opens with the login background switched off.
        loginBackGround.SetActive(false);
        createCharacterPanel.Open();
    }
}
