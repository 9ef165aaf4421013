/*
 * Carries out what skipping a guide does, meant to be called from a skip button's callbacks. Awake
 * builds the list of panels to close, and ClosePanel closes each of them through the UI manager.
 * ActiveAomponent finds the configured panel and reveals transforms through that panel's
 * SpecTransformList, either all of them or only the named ones.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 跳过引导对应的动作，可挂在skipbtn组件上
/// 可通过skip按钮的事件回调调用
/// 添加功能时调用封装的func即可
/// </summary>
public class SkipGuideAction : MonoBehaviour
{
    /// <summary>
    /// 需要关闭的面板
    /// </summary>
    public PanelType[] needClosePanelList;
    /// <summary>
    /// 需要显示的组件面板
    /// </summary>
    public PanelType showComponentPanel;
    /// <summary>
    /// 需要显示组件的名字列表
    /// </summary>
    public string[] showComponentList;

    private List<PanelType> _needClosePanelList = new List<PanelType>();

    private void Awake()
    {
        // An empty inspector array falls back to these four guide panels; otherwise only the
        // listed panels are closed.
        if (needClosePanelList.Length == 0)
        {
            _needClosePanelList.Add(PanelType.ForceGuidePanel);
            _needClosePanelList.Add(PanelType.GuidePromptPanel);
            _needClosePanelList.Add(PanelType.FightGestureGuidePanel);
      		_needClosePanelList.Add(PanelType.FightGuidePanel);
        }
        else
        {
            _needClosePanelList.AddRange(needClosePanelList);
        }
    }
	/// <summary>
    /// 激活组件
    /// </summary>
    public void ActiveAomponent()
    {
        // Invalid means no panel's components are to be shown.
        if (showComponentPanel == PanelType.Invalid)
        {
            return;
        }
        OpenClosePanel panel = Singleton<UIManager>.Instance.GetPanel(showComponentPanel);
        if (panel == null)
        {
            return;
        }
        SpecTransformList compnent = panel.GetComponent<SpecTransformList>();
        if (compnent == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("Can't Find SpecTransformList Script");
            }
            return;
        }
        // No names means every transform the list holds is enabled at once.
        if (showComponentList.Length == 0)
        {
            compnent.SetTransformEnable(true);
        }
        else
        {
            for (int i = 0; i < showComponentList.Length; ++i)
            {
                string item = showComponentList[i];
                Transform itemT = compnent.GetTransform(item);
                if (itemT == null)
                {
                    // The loop ends at the first name the list can't resolve, so names after it
                    // stay inactive.
                    return;
                }
                itemT.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// 关闭面板
    /// </summary>
    public void ClosePanel()
    {
        UIManager uiMgr = Singleton<UIManager>.Instance;
        for (int i = 0; i < _needClosePanelList.Count; ++i)
        {
            PanelType item = _needClosePanelList[i];
            uiMgr.ClosePanel(item);
        }
    }
}
