/*
 * Shows a timed buff's tip. On open, the buff id parameter fetches the BuffInfo and the SystemBuff
 * config, one localized line per attribute is built into the description, and the remaining time
 * is drawn. BuffMgr's TemporaryBuffTimeUpdateEvent then redraws the time, and both subscriptions
 * made in Awake are removed in OnDestroy.
 */
using UnityEngine;
using System.Text;

/// <summary>
/// 限时buff的提示(参数为 buff id): buff 的属性加成和剩余时间; 点一下关闭。
/// </summary>
[RequireComponent(typeof(OpenClosePanel))]
public class BuffTipsPanel : MonoBehaviour
{
    public UILabel labelDescription;
    public UILabel labelLeftTime;

    private OpenClosePanel _openClosePanel;
    private BuffInfo _buffInfo;

    private void Awake()
    {
        if (labelDescription == null || labelLeftTime == null)
        {
            if (Global.DEBUG)
                Debug.LogError("BuffTipsPanel component not bind!");
        }
        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnOpenStart;
        GameManager.Instance.BuffMgr.TemporaryBuffTimeUpdateEvent += UpdateLeftTime;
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
            gameMgr.BuffMgr.TemporaryBuffTimeUpdateEvent -= UpdateLeftTime;
        }
    }

    private void OnOpenStart(object param)
    {
        // Unboxing expects an int parameter; null or another type throws here.
        int buffId = (int)param;
        _buffInfo = GameManager.Instance.BuffMgr.GetTimeLimitBuffById(buffId);
        StringBuilder sb = new StringBuilder();
        SystemBuffConfig config = Singleton<ConfigManager>.Instance.SystemBuff.GetConfigById(buffId);
        if (config != null && config.Attributes != null)
        {
            // The text id is 5800 plus the attribute type, so type 3 uses 5803, and the attribute
            // value fills its {0}.
            foreach (AttributeTypeValueEx attribute in config.Attributes)
            {
                sb.AppendFormat(LanUtil.GetLanStr(5800 + attribute.type), attribute.value).AppendLine(); // 5801-5806: 各属性的文字
            }
        }
        labelDescription.text = sb.ToString();
        UpdateLeftTime();
    }

    private void UpdateLeftTime()
    {
        // The time is floored to whole seconds and shown as HH:MM:SS, with hours not wrapped.
        labelLeftTime.text = StringBuilderExtension.TimeToString(GlobalBuffManager.GetBuffLeftTime(_buffInfo));
    }

    public void OnClose()
    {
        Singleton<UIManager>.Instance.ClosePanel(PanelType.BuffTipsPanel);
    }
}
