/*
 * Refreshes the score, remaining time and currency every frame from GameManager's TrialMgr and the
 * main player, and shows the start button only in the main level. Start asks TrialMgr to begin the
 * trial. Home leaves the trial outside the main level and otherwise closes this panel through
 * MainSceneUIManager.
 */
using UnityEngine;

/// <summary>
/// 蓝染试炼(一护试炼)界面: 主场景里它的开始按钮进入试炼的关卡(TrialMgr.StartTrial), 球由关卡里的 IchigoTrialBallManager 掉落;
/// 试炼的关卡里它在 UI 组 IchigoTrial 下显示得分、剩余时间和一护币, 时间用完后显示最后的得分和一护币, 回去按钮回到主场景的试炼界面。
/// </summary>
[RequireComponent(typeof(OpenClosePanel))]
public class IchigoTrialPanel : MonoBehaviour
{
    public UIButton btnHome;
    public UIButton btnStart;
    public UILabel labelScore;
    public UILabel labelTime;
    public UILabel labelCurrency;

    void Awake()
    {
        if (btnHome == null || btnStart == null || labelScore == null || labelTime == null || labelCurrency == null)
        {
            if (Global.DEBUG)
                Debug.LogError("IchigoTrialPanel component not bind!");
        }
        EventDelegate.Add(btnHome.onClick, OnHomeClick);
        EventDelegate.Add(btnStart.onClick, OnStartClick);
    }

    void Update()
    {
        // This is re-evaluated every frame, so the button follows level changes without needing a
        // separate event.
        btnStart.gameObject.SetActive(Singleton<LevelManager>.Instance.IsMainLevel);
        GameManager gameMgr = Singleton<GameManager>.Instance;
        labelScore.text = gameMgr.TrialMgr.Score.ToString();
        labelTime.text = StringBuilderExtension.TimeToString6(gameMgr.TrialMgr.LeftTime);
        labelCurrency.text = gameMgr.MainPlayer.PlayerInfo.IchigoCurrency.ToString();
    }

    void OnStartClick()
    {
        Singleton<GameManager>.Instance.TrialMgr.StartTrial();
    }

    void OnHomeClick()
    {
        // The return skips ClosePanel, so outside the main level this panel is not closed here.
        if (!Singleton<LevelManager>.Instance.IsMainLevel)
        {
            Singleton<GameManager>.Instance.TrialMgr.LeaveTrial();
            return;
        }
        MainSceneUIManager mainSceneUIMgr = SceneSingleton<MainSceneUIManager>.Instance;
        if (mainSceneUIMgr != null)
        {
            mainSceneUIMgr.ClosePanel(PanelType.IchigoTrialPanel);
        }
    }
}
