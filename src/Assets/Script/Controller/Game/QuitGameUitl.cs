using UnityEngine;

/// <summary>
/// click escape key to quit game
/// </summary>
public class QuitGameUtil : MonoBehaviour
{
    //避免触发多次
    private bool _isExit = false;
    void Update()
    {
        if (Application.platform != RuntimePlatform.Android)
        {
            return;
        }

        if ((_isExit == false) && Input.GetKeyDown(KeyCode.Escape))
        {
            _isExit = true;
            QuitGame();
        }else if (Input.GetKeyUp(KeyCode.Escape))
        {
            _isExit = false;
        }
    }

    /// <summary>
    /// 确认退出游戏: 老的SDK微端需要，新的不需要
    /// </summary>
    /// <param name="isForceQuit"> 是=强制退出游戏，完全退出程序 </param>
    public static void QuitGame(bool isForceQuit = false)
    { 
        if (PlatformUtil.IsEnabled() && !isForceQuit)
        {
            Singleton<GameManager>.Instance.QuitGame();
        }
        else
        {
            if (Global.LOG)
            {
                Debug.Log ("confirm quit game");
            }

            //new tips system
            Singleton<AlertMgr>.Instance.OpenYesOrNoPanel(LanUtil.GetLanStr (4102),OnQuitGameConfirmed);
        }
    }

    /// <summary>
    /// confirmed quit game.
    /// </summary>
    static void OnQuitGameConfirmed(bool yesOrNo)
    {
        if (yesOrNo)
        {
            Singleton<GameManager>.Instance.OnQuitGame();
        }
       
    }
}
