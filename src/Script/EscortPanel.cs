/*
 * Drives the escort panel's open and close hooks. Opening requests fresh escort data and opens the
 * tween panel, and closing also closes the character select panel. A mark can be set to follow the
 * player's own cart.
 */
using UnityEngine;

/// <summary>
/// 护送界面：打开时向服务器要护送信息，路上的镖车由主场景的 EscortScene 显示，
/// 自己的镖车在路上时标记跟着它；同时打开自己镖车的星级、货物和出发界面(EscortShowTweenPanel)。
/// </summary>
[RequireComponent(typeof(OpenClosePanel))]
public class EscortPanel : MonoBehaviour
{
    public UIFollowTarget selfCargoMark;
    public OpenClosePanel showTweenPanel;

    void Awake()
    {
        // Missing bindings are only logged in debug builds; the handlers are still attached.
        if (selfCargoMark == null || showTweenPanel == null)
        {
            if (Global.DEBUG)
                Debug.LogError("EscortPanel component not bind!");
        }

        GetComponent<OpenClosePanel>().OnOpenStartEvent += OnPanelOpenStart;
        GetComponent<OpenClosePanel>().OnCloseStartEvent += OnPanelCloseStart;
    }

    void OnPanelOpenStart(object param)
    {
        Singleton<GameManager>.Instance.EscortMgr.ReqEscortInfo();
        showTweenPanel.Open();
    }

    // 护送的选武将界面(EscortSelectCharacter 打开，不能自己关闭)随护送界面关闭，选择回到武将列表
    void OnPanelCloseStart()
    {
        Singleton<UIManager>.Instance.ClosePanel(PanelType.CharacterSelectPanel);
    }

    /// <summary>标记跟着自己的镖车，没有时隐藏</summary>
    public void SetSelfCargoFollow(Transform target)
    {
        selfCargoMark.Target = target;
        // A null target hides the mark instead of leaving it at an old position.
        selfCargoMark.gameObject.SetActive(target != null);
    }
}
