/*
 * Drives a code-redemption panel. When the attached OpenClosePanel starts opening, the input field
 * is cleared and deselected. The OK button sends the typed code to CampMgr.ReqExchangeCodeReward.
 * The outcome arrives only through CampMgr's OnExchangeCodeRewardEvent, which maps the integer
 * result to a localized string and shows it in a yes-only alert. Subscriptions made in Awake are
 * removed in OnDestroy.
 */
using UnityEngine;

/// <summary>
/// 活动CD-Key面板
/// </summary>
[RequireComponent(typeof(OpenClosePanel))]
public class ActivityCDKeyPanel : MonoBehaviour
{
    public UIInput cdKeyLab;
    public UIButton okBtn;
    public UIButton cancelBtn;

    private OpenClosePanel _selfOpenClose;

    /// <summary>
    /// These values match the integer result passed to OnExchangeCodeRewardEvent, and the switch
    /// compares against them after casting to int.
    /// </summary>
    private enum CodeResultType
    {
        Success = 0, //领取成功
        CodeNotExist = 1,// 兑换码内容不存在
        RewardHasGot = 2, //奖励已领取
        CodeCannotUse = 3, //此兑换码无法使用
        CodeHasUsed = 4, //达到兑换次数上限
        CodeHasExpired = 5, //兑换码已过期
    }

    void Awake()
    {
        // If any binding is missing, no events or button handlers are registered and
        // _selfOpenClose stays null, which OnDestroy checks before unsubscribing.
        if (cdKeyLab == null || okBtn == null || cancelBtn == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("ActivityOverPanel bind error");
            }
            return;
        }

        GameManager gm = Singleton<GameManager>.Instance;
        _selfOpenClose = GetComponent<OpenClosePanel>();
        _selfOpenClose.OnOpenStartEvent += OnOpenStart;
        gm.CampMgr.OnExchangeCodeRewardEvent += OnExchangeCodeRewardEvent;

        EventDelegate.Add(okBtn.onClick, OnSendCDKey);
        EventDelegate.Add(cancelBtn.onClick, OnCancel);
    }

    void OnDestroy()
    {
        GameManager gm = Singleton<GameManager>.Instance;
        // The singleton may already be gone during teardown, hence the null check before
        // unsubscribing.
        if (gm != null)
        {
            gm.CampMgr.OnExchangeCodeRewardEvent -= OnExchangeCodeRewardEvent;
        }

        if (_selfOpenClose != null)
        {
            _selfOpenClose.OnOpenStartEvent -= OnOpenStart;
        }
    }

    void OnOpenStart(object param)
    {
        UpdateSetting();
    }

    void UpdateSetting()
    {
        cdKeyLab.value = string.Empty;
        cdKeyLab.isSelected = false;
    }

    void OnSendCDKey()
    {
        // An empty code is ignored without a request or an alert.
        if (string.IsNullOrEmpty(cdKeyLab.value))
        {
            return;
        }

        Singleton<GameManager>.Instance.CampMgr.ReqExchangeCodeReward(cdKeyLab.value);
    }

    void OnCancel()
    {
        _selfOpenClose.Close(false);
    }

    void OnExchangeCodeRewardEvent(int result)
    {
        // A result code not listed in CodeResultType matches no case, so prompt stays empty when
        // it is passed to the alert.
        string prompt = string.Empty;

        switch (result)
        {
            case (int)CodeResultType.Success:
                prompt = LanUtil.GetLanStr(101200);
                break;
            case (int)CodeResultType.CodeNotExist:
                prompt = LanUtil.GetLanStr(101201);
                break;
            case (int)CodeResultType.RewardHasGot:
                prompt = LanUtil.GetLanStr(101202);
                break;
            case (int)CodeResultType.CodeCannotUse:
                prompt = LanUtil.GetLanStr(101203);
                break;
            case (int)CodeResultType.CodeHasUsed:
                prompt = LanUtil.GetLanStr(101204);
                break;
            case (int)CodeResultType.CodeHasExpired:
                prompt = LanUtil.GetLanStr(101205);
                break;
        }

        Singleton<AlertMgr>.Instance.OpenYesPanel(prompt);
    }

}
