/*
 * Hot spring panel. Two buttons ask HotSpringMgr.ReqSpring for the normal or the special spa buff,
 * and the home button closes this panel through MainSceneUIManager. labelBuffTime lists one
 * remaining time per buff in HotSpringMgr.SpringBuffList, redrawn on open and on each BuffMgr
 * TemporaryBuffTimeUpdateEvent. OnDestroy removes the open handler and the buff event
 * subscription.
 */
using UnityEngine;
using System.Text;

/// <summary>
/// 温泉界面: 泡普通温泉或药浴(HotSpringMgr.ReqSpring), 显示生效中的温泉buff的剩余时间。
/// </summary>
[RequireComponent(typeof(OpenClosePanel))]
public class HotSpringPrePanel : MonoBehaviour
{
    public UIButton btnHome;
    public UIButton btnNormalSpa;
    public UIButton btnSpecialSpa;
    public UILabel labelBuffTime;

    private OpenClosePanel _openClosePanel;

    private void Awake()
    {
        if (btnHome == null || btnNormalSpa == null || btnSpecialSpa == null || labelBuffTime == null)
        {
            if (Global.DEBUG)
                Debug.LogError("HotSpringPrePanel component not bind!");
        }
        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnOpenStart;
        EventDelegate.Add(btnHome.onClick, OnOpenMainPanel);
        EventDelegate.Add(btnNormalSpa.onClick, OnNormalSpaClick);
        EventDelegate.Add(btnSpecialSpa.onClick, OnSpecialSpaClick);
        GameManager.Instance.BuffMgr.TemporaryBuffTimeUpdateEvent += UpdateBuffTime;
    }

    private void OnDestroy()
    {
        if (_openClosePanel != null)
        {
            _openClosePanel.OnOpenStartEvent -= OnOpenStart;
        }
        GameManager gameMgr = GameManager.Instance;
        if (gameMgr != null)
        {
            gameMgr.BuffMgr.TemporaryBuffTimeUpdateEvent -= UpdateBuffTime;
        }
    }

    private void OnOpenStart(object param)
    {
        UpdateBuffTime();
    }

    private void OnNormalSpaClick()
    {
        // Nothing is redrawn here; the list changes on the label only at the next buff time event
        // or reopen.
        GameManager.Instance.HotSpringMgr.ReqSpring(BuffSystemType.NormalSpaBuff);
    }

    private void OnSpecialSpaClick()
    {
        GameManager.Instance.HotSpringMgr.ReqSpring(BuffSystemType.SpecialSpaBuff);
    }

    // 每个生效中的温泉buff一行剩余时间
    private void UpdateBuffTime()
    {
        StringBuilder sb = new StringBuilder();
        // An empty list leaves the label blank, and every line, including the last, ends with a
        // newline.
        foreach (BuffInfo buff in GameManager.Instance.HotSpringMgr.SpringBuffList)
        {
            sb.AppendLine(StringBuilderExtension.TimeToString(GlobalBuffManager.GetBuffLeftTime(buff)));
        }
        labelBuffTime.text = sb.ToString();
    }

    private void OnOpenMainPanel()
    {
        // When the instance is null, the click does nothing.
        MainSceneUIManager mainSceneUIMgr = SceneSingleton<MainSceneUIManager>.Instance;
        if (mainSceneUIMgr != null)
        {
            mainSceneUIMgr.ClosePanel(PanelType.HotSpringPrePanel);
        }
    }
}
