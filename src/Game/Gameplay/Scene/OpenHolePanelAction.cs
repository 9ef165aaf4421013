/*
 * Opens the force-guide panel and passes the GameObject this component is on as the panel's
 * parameter.
 */
using UnityEngine;

/// <summary>
/// 引导动作：打开强制引导的挖孔面板(ForceGuidePanel)，参数为挂着本动作的对象，可挂在需要引导的面板上。
/// </summary>
public class OpenHolePanelAction : MonoBehaviour
{
    public void Open()
    {
        Singleton<UIManager>.Instance.OpenPanel(PanelType.ForceGuidePanel, false, gameObject);
    }
}
