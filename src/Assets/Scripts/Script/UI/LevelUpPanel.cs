/*
 * Opens a level-up panel when the main player's fight ability changes with the Level flag set. The
 * panel shows the level, max energy, character level cap and fight power before and after, plus
 * the name of any newly unlocked system. In the main level it opens at once; elsewhere a timer of
 * delayOpen seconds in unscaled time opens it, and a new level-up replaces any pending timer.
 * OpenClosePanel raises its open-start event, and OnPanelStartOpen then fills all the text.
 * NewSystem turns a system type into a localized "new system" line.
 */
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class LevelUpPanel : MonoBehaviour
{
    // ref member
    private OpenClosePanel _openClosePanel;

    // component
    public float delayOpen = 2;
    public UILabel labPreLevel;
    public UILabel labPreMaxCharacterLevel;
    public UILabel labPreMaxHealth;
    public UILabel labPreFightAbility;
    public UILabel labCurLevel;
    public UILabel labCurMaxHealth;
    public UILabel labCurMaxCharacterLevel;
    public UILabel labCurFightAbility;
    public UIWidget newSystemBackground;
    public NewSystem newSistem;
    public OneTimeEffect levelUpEffect;

    // property member
    private TimerEvent _delayTimer;
    /// <summary>
    /// Seeded in Awake and overwritten at the end of UpdateText. The "previous" column therefore
    /// shows the power at the last panel fill, not at the last change.
    /// </summary>
    private int _preFightAbility;

    #region UNITY CALLBACK

    private void Awake()
    {
        if(labPreLevel == null
            || labCurFightAbility == null
            || labCurLevel == null
            || labCurMaxHealth == null
            || labPreFightAbility == null
            || labPreMaxCharacterLevel == null
            || labPreMaxHealth == null
            ||labCurMaxCharacterLevel == null
            || newSystemBackground == null
            || levelUpEffect == null)
        {
            if(Global.DEBUG)
            {
                Debug.LogError("LevelUpPanel component not bind!");
            }
        }

        // RequireComponent ensures this component exists on the same object.
        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnPanelStartOpen;

        GameManager gm = GameManager.Instance;
        
        MainPlayer mainPlayer = gm.MainPlayer;
        mainPlayer.OnFightAbilityChangedEvent += OnFightAbilityChanged;
        _preFightAbility = Mathf.CeilToInt(mainPlayer.FightAbility);
    }

    private void OnDestroy()
    {
        if(_openClosePanel != null)
        {
            _openClosePanel.OnOpenStartEvent -= OnPanelStartOpen;
        }

        GameManager gm = GameManager.Instance;
        if(gm != null)
        {
            gm.MainPlayer.OnFightAbilityChangedEvent -= OnFightAbilityChanged;
        }

        // A pending timer is cancelled so it can't call PlayLevelUpEffect after this object is
        // destroyed.
        TimerEventMgr tm = Singleton<TimerEventMgr>.Instance;
        if(tm != null && _delayTimer != null)
        {
            tm.Cancel(_delayTimer);
            _delayTimer = null;
        }
    }

    #endregion

    #region PRIVATE METHODS

    private void PlayLevelUpEffect()
    {
        // This method can be reached from the timer or directly. Either way, any pending timer is
        // cleared so the panel opens only once.
        if(_delayTimer != null)
        {
            Singleton<TimerEventMgr>.Instance.Cancel(_delayTimer);
            _delayTimer = null;
        }
        OpenLevelUpPanel(); // the effect plays on the opened panel
        levelUpEffect.PlayEffect();
    }

    private void OpenLevelUpPanel()
    {
        _openClosePanel.Open();
    }
    #endregion

    #region MESSAGE HANDLE

    private void OnFightAbilityChanged(int changeType)
    {
        // changeType is treated as a bit set; any change whose Level bit is clear is ignored.
        if((changeType & (int)FightAbilityChangeType.Level) == 0)
        {
            return;
        }

        LevelManager levelManager = Singleton<LevelManager>.Instance;

        if(levelManager.IsMainLevel)
        {
            PlayLevelUpEffect();
        }
        else
        {
            // Restarting the timer means several level-ups inside the delay open the panel once,
            // delayOpen seconds after the last of them.
            if(_delayTimer != null)
            {
                Singleton<TimerEventMgr>.Instance.Cancel(_delayTimer);
                _delayTimer = null;
            }
            _delayTimer = Singleton<TimerEventMgr>.Instance.Add(delayOpen, PlayLevelUpEffect, TimeType.Unscaled);
        }
    }
    #endregion

    /// <summary>
    /// update levelup panel atrribute text
    /// </summary>
    private void UpdateText()
    {
        MainPlayer mainPlayer = GameManager.Instance.MainPlayer;
        int curLevel = mainPlayer.PlayerInfo.PlayerLevel;
        // The "before" column reads config id curLevel-1 and the "after" column reads id curLevel.
        // For example, at level 5 it reads configs 4 and 5.
        PlayerLevelConfig curConfig = Singleton<ConfigManager>.Instance.LevelConfig.GetConfigById(curLevel-1);
        labPreLevel.text = string.Format(LanUtil.GetLanStr(2419),curLevel - 1);
        labPreMaxHealth.text = string.Format(LanUtil.GetLanStr(2420),curConfig.MaxEnergy);
        labPreMaxCharacterLevel.text = string.Format(LanUtil.GetLanStr(2421),curLevel -1);
        labPreFightAbility.text = string.Format(LanUtil.GetLanStr(1032), _preFightAbility);

        PlayerLevelConfig nextConfig = Singleton<ConfigManager>.Instance.LevelConfig.GetConfigById(curLevel);
        labCurLevel.text = string.Format(LanUtil.GetLanStr(2419),curLevel);
        labCurMaxHealth.text = string.Format(LanUtil.GetLanStr(2420),nextConfig.MaxEnergy);

        labCurMaxCharacterLevel.text = string.Format(LanUtil.GetLanStr(2421), curLevel);

        labCurFightAbility.text = string.Format(LanUtil.GetLanStr(1032),Mathf.CeilToInt(mainPlayer.FightAbility));
        // Stores the current power so the next opening shows it as the previous value.
        _preFightAbility = Mathf.CeilToInt(mainPlayer.FightAbility);
    }

    /// <summary>
    /// Runs as the panel begins to open, so the text is filled before the panel is shown.
    /// </summary>
    private void OnPanelStartOpen(object param)
    {
        UpdateNewFunctionPanelType();
        UpdateText();
    }

    /// <summary>
    /// update new function name
    /// </summary>
    private void UpdateNewFunctionPanelType()
    {
        SystemType openedSystem = GameManager.Instance.SystemUnLockMgr.GetCurUnlockSystem();
        if(openedSystem != SystemType.None)
        {
            newSistem.SetText(openedSystem);
        }
        // When no system is unlocked, SetText is skipped and the background is hidden, so the old
        // label text is not visible.
        newSystemBackground.gameObject.SetActive(openedSystem != SystemType.None);
    }

    public void ClosePanel()
    {
        _openClosePanel.Close();
    }
}

public class NewSystem : MonoBehaviour
{
    public UILabel newSystem;
    /// <summary>
    /// The label is left unchanged for types that have no name mapping.
    /// </summary>
    public void SetText(SystemType type)
    {
        string name = GetNewSystemName(type);
        if(name != null)
        {
            newSystem.text = name;
        }
    }

    private static string GetNewSystemName(SystemType type)
    {
        string name = null;
        // Each listed type formats template 2424 with its own name string; any other type returns
        // null.
        switch(type)
        {
            case SystemType.Soultrial:
                name = string.Format(LanUtil.GetLanStr(2424),LanUtil.GetLanStr(2425));
                break;
            case SystemType.Destiny:
                name = string.Format(LanUtil.GetLanStr(2424),LanUtil.GetLanStr(2430));
                break;
            case SystemType.Arena:
                name = string.Format(LanUtil.GetLanStr(2424),LanUtil.GetLanStr(2426));
                break;
            case SystemType.Butterfly:
                name = string.Format(LanUtil.GetLanStr(2424),LanUtil.GetLanStr(2428));
                break;
            case SystemType.Million:
                name = string.Format(LanUtil.GetLanStr(2424),LanUtil.GetLanStr(2427));
                break;
            case SystemType.HotSpring:
                name = string.Format(LanUtil.GetLanStr(2424),LanUtil.GetLanStr(2433));
                break;
            case SystemType.Cook:
                name = string.Format(LanUtil.GetLanStr(2424),LanUtil.GetLanStr(2429));
                break;
            case SystemType.Discovery:
                name = string.Format(LanUtil.GetLanStr(2424),LanUtil.GetLanStr(2432));
                break;
            case SystemType.DailyTask:
                name = string.Format(LanUtil.GetLanStr(2424), LanUtil.GetLanStr(2431));
                break;
        }
        return name;
    }
}
