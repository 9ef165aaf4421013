/*
 * Shows the character the player has lent to the gang as support: head, name, total income and a
 * stop button. Opening the panel fills these from GangManager. Each support tick from GangManager
 * updates the cooldown countdown in whole minutes while the panel is open. When the cooldown is
 * over, the button is enabled and the income is redrawn with a different text.
 */
using UnityEngine;

public class MyAssistCharacterInfo : MonoBehaviour
{
    public CharacterHeadIcon headIcon = null;
    public UILabel characterName = null;
    public UILabel totalIncome = null;
    public UIButton endAssistBtn = null;
    public UILabel endAssistLabel = null;

    private OpenClosePanel _selfOpenClosePanel = null;

    private void Awake()
    {
        if (null == headIcon || null == characterName || null == totalIncome || null == endAssistBtn || null == endAssistLabel)
        {
            if (Global.DEBUG) Debug.LogError("Bind Error: bind objects can not be null.");
            return;
        }

        _selfOpenClosePanel = GetComponent<OpenClosePanel>();
        _selfOpenClosePanel.OnOpenStartEvent += OnPanelStartOpen;
        EventDelegate.Add(endAssistBtn.onClick, OnStopAssist);
        // This tick subscription is removed in OnDestroy, which first checks that GameManager
        // still exists.
        GameManager.Instance.GangMgr.OnSelfSupportTimeTickEvent += SupportTimeTick;
    }

    private void OnDestroy()
    {
        GameManager gameManager = GameManager.Instance;
        if (null != gameManager)
        {
            gameManager.GangMgr.OnSelfSupportTimeTickEvent -= SupportTimeTick;
        }
        if (null != _selfOpenClosePanel)
        {
            _selfOpenClosePanel.OnOpenStartEvent -= OnPanelStartOpen;
        }
    }

    private void OnPanelStartOpen(object param)
    {
        GangManager gangMgr = GameManager.Instance.GangMgr;
        // Looks up the support entry by the player's own id and reads its BaseInfo without a null
        // check.
        GangSupportCharacterInfo info = gangMgr.GetGangSupportCharacterInfo(gangMgr.SelfMemberInfo.PlayerId);
        CharacterSyncInfo syncInfo = info.BaseInfo;
        headIcon.UpdateHead(syncInfo.CharacterId, syncInfo.StageLevel, syncInfo.GrowthLevel, true);
        // The config stores a language key for the name, not the text itself.
        int nameKey = ConfigManager.Instance.Character.GetConfigById(syncInfo.CharacterId).Name;
        characterName.text = LanUtil.GetLanStr(nameKey);
        // Income is rounded to the nearest whole number; for example, 12.6 shows as 13.
        totalIncome.text = string.Format(LanUtil.GetLanStr(4653), Mathf.RoundToInt(gangMgr.TotalSupportIncome));
        UpdateCanStopAssistState();
    }

    private void OnStopAssist()
    {
        // Only these two results show a tip; any other result shows nothing here.
        SupportOperationResult result = GameManager.Instance.GangMgr.StopSupport();
        if (result == SupportOperationResult.NotSupporting)
        {
            AlertMgr.Instance.OpenSimpleTips(LanUtil.GetLanStr(4612), null);
        }
        else if (result == SupportOperationResult.InSupportCD)
        {
            AlertMgr.Instance.OpenSimpleTips(LanUtil.GetLanStr(4813), null);
        }
    }

    /// <summary>
    /// 更新停止助力显示
    /// </summary>
    private void UpdateCanStopAssistState()
    {
        GangManager gangMgr = GameManager.Instance.GangMgr;
        if (!gangMgr.IsSupportInCD)
        {
            endAssistBtn.isEnabled = true;
            endAssistLabel.text = LanUtil.GetLanStr(4671);
        }
        else
        {
            GangSetting setting = ConfigManager.Instance.GangSetting;
            endAssistBtn.isEnabled = false;
            // Remaining minutes are rounded up. If SECOND_PER_MIN is 60, 600 s left shows 10 and
            // 601 s shows 11.
            endAssistLabel.text = string.Format(LanUtil.GetLanStr(4670), Mathf.CeilToInt((setting.SupportCd - gangMgr.SupportTime) / (float)Global.SECOND_PER_MIN));
        }
    }

    /// <summary>
    /// 助战时间推进通知
    /// </summary>
    private void SupportTimeTick()
    {
        if (!_selfOpenClosePanel.IsOpened)
        {
            return;
        }
        GangSetting setting = ConfigManager.Instance.GangSetting;
        GangManager gangMgr = GameManager.Instance.GangMgr;
        // While time is left only the countdown text changes, and the button stays disabled.
        float timeLeft = setting.SupportCd - gangMgr.SupportTime;
        if (timeLeft > 0)
        {
            float timeLeftMins = timeLeft / Global.SECOND_PER_MIN;
            timeLeftMins = timeLeftMins <= 0 ? 1 : timeLeftMins;
            endAssistLabel.text = string.Format(LanUtil.GetLanStr(4670), Mathf.CeilToInt(timeLeftMins));
        }
        else
        {
            // Delegates to UpdateCanStopAssistState, which enables the button when IsSupportInCD
            // is false. The income then uses text 5808 instead of the 4653 used on open.
            UpdateCanStopAssistState();
            totalIncome.text = string.Format(LanUtil.GetLanStr(5808), Mathf.RoundToInt(gangMgr.TotalSupportIncome));
        }
    }
}
