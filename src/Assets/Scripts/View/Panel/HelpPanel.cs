/*
 * SetContent writes the text and opens the panel through its required OpenClosePanel; the close
 * button closes it the same way.
 */
using UnityEngine;

/// <summary>
/// 帮助面板：SetContent 显示一段帮助说明并打开面板，关闭按钮关闭
/// </summary>
[RequireComponent(typeof(OpenClosePanel))]
public class HelpPanel : MonoBehaviour
{
    public UILabel contentLabel;
    public UIButton closeBtn;

    void Awake()
    {
        if (contentLabel == null || closeBtn == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("HelpPanel bind error");
            }
            // With a missing reference the close handler is never registered.
            return;
        }

        EventDelegate.Add(closeBtn.onClick, OnCloseClick);
    }

    public void SetContent(string content)
    {
        contentLabel.text = content;
        GetComponent<OpenClosePanel>().OpenPanel();
    }

    void OnCloseClick()
    {
        GetComponent<OpenClosePanel>().ClosePanel();
    }
}
