/*
 * Keeps this object alive across scene loads and, once Init is called, listens for the game
 * manager's start event, detaching in OnDestroy; the handler returns early unless isInit is true
 * and takes no other action.
 */
using UnityEngine;
using LitJson;

/// <summary>
/// 苹果自己的对接
/// </summary>
public class IOSAppConnector : MonoBehaviour
{
    void Awake()
    {
        //在场景切换的时候不会被销毁
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// sdk初始化
    /// </summary>
    public void Init()
    {
        Singleton<GameManager>.Instance.GameStartEvent += OnGameStart;
    }

    private void OnDestroy()
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        if (gameMgr != null)
        {
            gameMgr.GameStartEvent -= OnGameStart;
        }
    }

    private void OnGameStart(bool isInit)
    {
        if (!isInit)
        {
            return;
        }
    }
}
