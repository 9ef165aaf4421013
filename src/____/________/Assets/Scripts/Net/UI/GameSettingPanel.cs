/*
 * Fills the sliders and toggles from GameSettingMgr.GameSetting each time the panel starts
 * opening, then writes each user edit back and calls ChangePlayerSetting. _isShown stays false
 * while the controls are being filled, so the onChange callbacks that filling raises are ignored.
 * A suggestion goes to the GM only when the input is not empty, and the input is cleared
 * afterwards.
 */
using UnityEngine;

/// <summary>
/// 设置面板：背景音乐、音效音量，推送通知开关，手动战斗解锁后可选的操作方式；改动即生效(GameSetting)并发给服务器保存
/// (GameSettingMgr.ChangePlayerSetting)，下次开始游戏时服务器发回。用户中心按钮打开用户中心(UserCenterPanel，它关掉设置面板)；
/// 向 GM 提交建议(GameSettingMgr.ReqPlayerSuggestToGM)，显示 GM 给玩家的回复。
/// </summary>
[RequireComponent(typeof(OpenClosePanel))]
public class GameSettingPanel : MonoBehaviour
{
    public UISlider musicSlider;
    public UISlider soundSlider;
    public UIToggle notificationToggle;
    public UIToggle manualControlToggle;
    public UIButton userCenterBtn;
    public OpenClosePanel userCenterPanel;
    public UIInput suggestInput;
    public UIButton sendSuggestBtn;
    public UILabel gmReplyLabel;
    public UIButton closeBtn;

    private OpenClosePanel _openClosePanel;
    private bool _isShown; // 控件显示的是当前的设置

    void Awake()
    {
        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnOpenStart;
        EventDelegate.Add(musicSlider.onChange, OnSettingChanged);
        EventDelegate.Add(soundSlider.onChange, OnSettingChanged);
        EventDelegate.Add(notificationToggle.onChange, OnSettingChanged);
        EventDelegate.Add(manualControlToggle.onChange, OnSettingChanged);
        EventDelegate.Add(userCenterBtn.onClick, OnUserCenter);
        EventDelegate.Add(sendSuggestBtn.onClick, OnSendSuggest);
        EventDelegate.Add(closeBtn.onClick, ClosePanel);
    }

    void OnOpenStart(object param)
    {
        GameSettingMgr mgr = Singleton<GameManager>.Instance.GameSettingMgr;
        GameSetting setting = mgr.GameSetting;
        // Cleared before the controls are set, because assigning a value fires onChange;
        // OnSettingChanged returns early until this is true again.
        _isShown = false;
        musicSlider.value = setting.BackgroundVolume;
        soundSlider.value = setting.EffectVolume;
        notificationToggle.value = setting.IsShowNotification;
        manualControlToggle.value = setting.ControllMode == ControllMode.Manual;
        // The toggle value is set even while the toggle is hidden, so a locked manual mode still
        // takes part in the change check.
        manualControlToggle.gameObject.SetActive(GameSettingMgr.IsManualControlModeUnlocked());
        _isShown = true;
        gmReplyLabel.text = mgr.PlayerSuggestContent ?? string.Empty;
    }

    void OnSettingChanged()
    {
        GameSettingMgr mgr = Singleton<GameManager>.Instance.GameSettingMgr;
        GameSetting setting = mgr.GameSetting;
        ControllMode mode = manualControlToggle.value ? ControllMode.Manual : ControllMode.Gesture;
        // All four values are compared, so a callback that leaves them equal sends nothing.
        // Volumes are compared as exact floats.
        if (!_isShown || (setting.BackgroundVolume == musicSlider.value && setting.EffectVolume == soundSlider.value
            && setting.IsShowNotification == notificationToggle.value && setting.ControllMode == mode))
        {
            return; // 显示当前的设置，没有改动
        }
        // All fields are written before ChangePlayerSetting, so that call sees the new values.
        setting.BackgroundVolume = musicSlider.value;
        setting.EffectVolume = soundSlider.value;
        setting.IsShowNotification = notificationToggle.value;
        setting.SetControllMode(mode);
        mgr.ChangePlayerSetting();
    }

    void OnUserCenter()
    {
        userCenterPanel.Open();
    }

    void OnSendSuggest()
    {
        if (string.IsNullOrEmpty(suggestInput.value))
        {
            return;
        }
        GameSettingMgr.ReqPlayerSuggestToGM(suggestInput.value);
        // The input is cleared only after a non-empty send, so a second click does not send the
        // same text again.
        suggestInput.value = string.Empty;
    }

    public void ClosePanel()
    {
        MainSceneUIManager mgr = SceneSingleton<MainSceneUIManager>.Instance;
        // When no MainSceneUIManager exists in the scene, closing does nothing.
        if (mgr != null)
        {
            mgr.ClosePanel(PanelType.GameSettingPanel);
        }
    }
}
