/*
 * Shows a skill's name and description in two labels. Clicking the close button closes the panel
 * through its OpenClosePanel.
 */
using UnityEngine;

/// <summary>
/// 简单的技能提示：技能名和技能描述，点关闭区域关闭
/// </summary>
[RequireComponent(typeof(OpenClosePanel))]
public class SimpleSkillTipsPanel : MonoBehaviour
{
    public UILabel nameLabel;
    public UILabel desLabel;
    public UIButton closeBtn;

    void Awake()
    {
        // If any binding is missing, the click handler is never attached, so the close button does
        // nothing.
        if (nameLabel == null || desLabel == null || closeBtn == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("SimpleSkillTipsPanel bind error");
            }
            return;
        }

        EventDelegate.Add(closeBtn.onClick, OnCloseClick);
    }

    public void SetSkillDes(string name, string des)
    {
        nameLabel.text = name;
        desLabel.text = des;
    }

    void OnCloseClick()
    {
        GetComponent<OpenClosePanel>().ClosePanel();
    }
}
