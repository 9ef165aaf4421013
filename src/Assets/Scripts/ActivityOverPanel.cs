/*
 * Shows a fixed localized notice and closes the attached OpenClosePanel when the close button is
 * clicked; the text is set once in Awake, not on each open.
 */
using UnityEngine;

/// <summary>
/// 活动结束面板
/// </summary>
[RequireComponent(typeof(OpenClosePanel))]
public class ActivityOverPanel : MonoBehaviour
{
    public UILabel overNoticeLab;
    public UIButton closeBtn;

    private OpenClosePanel _selfOpenClose;

    void Awake()
    {
        if (overNoticeLab == null || closeBtn == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("ActivityOverPanel bind error");
            }
            return;
        }

        _selfOpenClose = GetComponent<OpenClosePanel>();

        overNoticeLab.text = LanUtil.GetLanStr(101102);
        EventDelegate.Add(closeBtn.onClick, OnClose);
    }

    void OnClose()
    {
        _selfOpenClose.Close(false);
    }
}
