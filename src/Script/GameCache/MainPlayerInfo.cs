/*
 * Mirrors the main player's power, level, experience bar, VIP level, name and fighting character's
 * head into NGUI widgets, and also fills an advance-trial battle panel with rewards, stars and
 * remaining tickets. MainPlayerInfo subscribes to GameManager events in Awake, draws everything
 * once in Start and again on an initializing game start, and then redraws only the widget that a
 * given event affects. OnDestroy removes the same handlers. AdvanceTrialBattle redraws when its
 * OpenClosePanel starts opening, and it refreshes the ticket label on changes only while the panel
 * is open.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MainPlayerInfo : MonoBehaviour
{
    public UILabel labPower;
    public UILabel labLevel;
    public UILabel labVip;
    public UILabel labPlayerName;
    public UISprite expProgressBar;
    public CharacterHeadIcon headIcon;
    public UILabel labExp;
    public UIButton fbButton;
    /// <summary>
    /// Inspector value passed to SDKConnector in Awake on matching channels; OpenFaceBookURL
    /// overwrites it later.
    /// </summary>
    public string url;

    /// <summary>
    /// Id of the character whose head is shown. OnCharacterInfoChanged compares against it, so
    /// updates for other characters are ignored; it stays 0 until a non-zero fighting character is
    /// drawn.
    /// </summary>
    private int _curCharId;

    private void Awake()
    {
        if (Global.DEBUG)
        {
            Debug.Log("MainPlayerInfo awake");
        }

        // The bind check only logs, and only in debug builds. Awake carries on, so a missing
        // widget only shows up later when it is written to.
        if (labPower == null
            || labLevel == null
            || labVip == null
            || labPlayerName == null
            || expProgressBar == null
            || headIcon == null
            || labExp == null
            )
        {
            if (Global.DEBUG)
            {
                Debug.LogError("MainPlayerInfo component not bind");
            }
        }

        // Each handler added here is removed in OnDestroy. A handler added here without its
        // removal there would leave this destroyed component referenced by the manager's events.
        GameManager gameMgr = Singleton<GameManager>.Instance;
        gameMgr.MainPlayer.OnPlayerAttributeChangedEvent += OnPlayerAttributeChanged;
        gameMgr.MainPlayer.OnCharacterNameChangedEvent += OnCharacterNameChangedEvent;
        gameMgr.MainPlayer.OnFightAbilityChangedEvent += OnFightAbilityChange;
        gameMgr.MainPlayer.OnCharacterInfoChangedEvent += OnCharacterInfoChanged;
        gameMgr.Mission.OnFightingCharacterChangedEvent += OnFightingCharacterChanged;
        gameMgr.VipMgr.OnVipBaseInfoChangeEvent += OnVipBaseInfoChange;
        gameMgr.GameStartEvent += OnGameStart;

        // Replaces any inspector-assigned fbButton with the child found at this path.
        fbButton = transform.Find("Head/FaceBookUrl").GetComponent<UIButton>();
        if (fbButton != null)
        {
            Debug.Log("MainPlayerInfo::Awake()------------" + Global.CHANNEL_FLAG);
            // Only channel flags containing "Korean" show the button and wire its click; every
            // other channel hides it.
            if (Global.CHANNEL_FLAG.Contains("Korean"))
            {
                fbButton.gameObject.SetActive(true);
                EventDelegate.Add(fbButton.onClick, OpenFaceBookURL);
                SDKConnector.SetFacebookUrl(url);
            }
            else
            {
                fbButton.gameObject.SetActive(false);
            }
        }
    }

    private void Start()
    {
        // Start runs after Awake, so the subscriptions are already in place when the first full
        // draw happens.
        InitPlayerInfo();
    }

    private void OnDestroy()
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        // Unsubscribing is skipped when the singleton instance is null.
        if (gameMgr != null)
        {
            gameMgr.MainPlayer.OnPlayerAttributeChangedEvent -= OnPlayerAttributeChanged;
            gameMgr.MainPlayer.OnCharacterNameChangedEvent -= OnCharacterNameChangedEvent;
            gameMgr.MainPlayer.OnFightAbilityChangedEvent -= OnFightAbilityChange;
            gameMgr.MainPlayer.OnCharacterInfoChangedEvent -= OnCharacterInfoChanged;
            gameMgr.Mission.OnFightingCharacterChangedEvent -= OnFightingCharacterChanged;
            gameMgr.VipMgr.OnVipBaseInfoChangeEvent -= OnVipBaseInfoChange;
            gameMgr.GameStartEvent -= OnGameStart;
        }
    }

    private void OnGameStart(bool isInit)
    {
        // Game-start notifications with isInit false are ignored; only an initializing start
        // triggers a full redraw.
        if (!isInit)
        {
            return;
        }

        InitPlayerInfo();
    }

    private void OnFightingCharacterChanged(int charId)
    {
        UpdateHead(charId);
    }

    private void OnFightAbilityChange(int type)
    {
        UpdatePlayerFightAbility();
    }

    private void InitPlayerInfo()
    {
        HttpLogMgr.SendLog(1, "初始化玩家数据!");
        GameManager gameMgr = Singleton<GameManager>.Instance;
        MainPlayer mainPlayer = gameMgr.MainPlayer;
        PlayerBaseInfo playerInfo = mainPlayer.PlayerInfo;

        UpdatePlayerFightAbility();
        labLevel.text = string.Format(LanUtil.GetLanStr(4101), playerInfo.PlayerLevel);
        labVip.text = playerInfo.VipLevel.ToString();
        UpdatePlayerName();
        UpdatePlayerLevel();

        int fightingCharId = gameMgr.Mission.FightingCharacter;
        // A fighting character id of 0 is treated as none, and the head icon keeps whatever it
        // showed before.
        if (fightingCharId != 0)
        {
            UpdateHead(fightingCharId);
        }
        HttpLogMgr.SendLog(1, "初始化玩家数据结束!");
    }

    private void UpdateHead(int characterId)
    {
        // Stored before the lookup, so later StageUp or ExceedGrowth events for this character
        // redraw the head.
        _curCharId = characterId;
        MainPlayer mainPlayer = Singleton<GameManager>.Instance.MainPlayer;
        Character character = mainPlayer.GetCharacterById(characterId);
        headIcon.UpdateHead(characterId, character.Stage, character.GrowthLevel, true);
    }

    private void OnPlayerAttributeChanged(PlayerAttributeType type, int changeValue)
    {
        // Only level and experience changes affect the bar and the level label; other attribute
        // types are ignored here.
        if (type == PlayerAttributeType.Level || type == PlayerAttributeType.Exp)
        {
            UpdatePlayerLevel();
        }
    }

    private void OnCharacterNameChangedEvent(string newName, string oldName)
    {
        UpdatePlayerName();
    }

    private void UpdatePlayerFightAbility()
    {
        MainPlayer mainPlayer = Singleton<GameManager>.Instance.MainPlayer;
        // Rounds the fractional ability up for display, so 1234.2 becomes 1235.
        int power = Mathf.CeilToInt(mainPlayer.FightAbility);
        labPower.text = power.ToString();
    }

    private void UpdatePlayerName()
    {
        PlayerBaseInfo playerInfo = Singleton<GameManager>.Instance.MainPlayer.PlayerInfo;
        labPlayerName.text = playerInfo.PlayerName.ToString();
    }

    private void UpdatePlayerLevel()
    {
        MainPlayer mainPlayer = Singleton<GameManager>.Instance.MainPlayer;
        PlayerBaseInfo playerInfo = mainPlayer.PlayerInfo;
        int exp = playerInfo.Exp;
        int level = playerInfo.PlayerLevel;
        PlayerLevelConfigs levelConfigs = Singleton<ConfigManager>.Instance.LevelConfig;
        int maxLevel = Singleton<ConfigManager>.Instance.GlobalSetting.GetConfigById(1).MaxPlayerLevel;

        // Defaults to a full bar, which is kept at max level and also when the level's config is
        // missing.
        float progress = 1f;
        // At or above max level, the experience text is hidden and the bar stays full.
        if (level >= maxLevel)
        {
            labExp.gameObject.SetActive(false);
        }
        else
        {
            PlayerLevelConfig levelConfig = levelConfigs.GetConfigById(level);
            if (levelConfig != null)
            {
                // Fill is current experience over the level's required experience, so 250 of 1000
                // gives 0.25. When the config is missing, the label is still shown but keeps its
                // previous text.
                progress = (float)exp / (float)levelConfig.Exp;
                labExp.text = string.Format(LanUtil.GetLanStr(1004), exp, levelConfig.Exp);
            }
            else if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("can't find PlayerLevelConfig:{0}", level));
            }
            labExp.gameObject.SetActive(true);
        }
        expProgressBar.fillAmount = progress;
        labLevel.text = string.Format(LanUtil.GetLanStr(4101), playerInfo.PlayerLevel);
    }

    public void ShowEnergyTip()
    {
        Singleton<UIManager>.Instance.OpenPanel(PanelType.EnergyTipsPanel, false, null, null);
    }

    public void HideEnergyTip()
    {
        Singleton<UIManager>.Instance.ClosePanel(PanelType.EnergyTipsPanel, false);
    }

    private void OnCharacterInfoChanged(Character character, CharacterChangedType type)
    {
        // Events about characters other than the one shown in the head are ignored.
        if (character.Info.CharId != _curCharId)
        {
            return;
        }

        // Only stage-ups and exceed growth change the stage or growth level passed to the head
        // icon, so other change types skip the redraw.
        if (type == CharacterChangedType.StageUp || type == CharacterChangedType.ExceedGrowth)
        {
            UpdateHead(_curCharId);
        }
    }

    private void OnVipBaseInfoChange(VipMgr.VipAttributeType vipChangedType)
    {
        // Reads the current level from VipMgr instead of using the event argument, so every VIP
        // change type refreshes the label.
        labVip.text = Singleton<GameManager>.Instance.VipMgr.CurVipLv.ToString();
    }

    public void OpenVipPanel()
    {
        Singleton<UIManager>.Instance.OpenPanel(PanelType.VipPanel, false, null, null);
    }

    private void OpenFaceBookURL()
    {
        url = "https://community.example/game-page";
        PlatformUtil.HandleOpenUrl(2);
    }
}

/// <summary>
/// Shows the current advance-trial level's reward items and star count, plus the remaining-ticket
/// label, redrawn each time the attached OpenClosePanel starts opening.
/// </summary>
[RequireComponent(typeof(OpenClosePanel))]
public class AdvanceTrialBattle : MonoBehaviour
{
    public UIGrid rewardGrid;
    public UIGrid starGrid;
    public UILabel labelLeftTimes;

    private ItemIconInfo _rewardIcon;
    private OpenClosePanel _openClosePanel;
    /// <summary>
    /// Star sprites found under starGrid in Awake; their count is the largest RewardStars that
    /// UpdateStar accepts.
    /// </summary>
    private List<UISprite> _starList = new List<UISprite>();
    /// <summary>
    /// Pool of reward icons: the children found in Awake plus any clones made by UpdateReward,
    /// reused on later opens.
    /// </summary>
    private List<ItemIconInfo> _rewardList = new List<ItemIconInfo>();
    public void Awake()
    {
        if (rewardGrid == null
            || labelLeftTimes == null
            || starGrid == null
            )
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("AdvanceTrialBattle bind error!");
            }
        }

        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnPanelOpenStart;
        // The list overload of GetComponentsInChildren skips inactive objects, so only icons
        // active at Awake join the pool. The first one becomes the template for clones, so at
        // least one must exist.
        rewardGrid.GetComponentsInChildren<ItemIconInfo>(_rewardList);
        _rewardIcon = _rewardList[0];

        starGrid.GetComponentsInChildren<UISprite>(_starList);
        AdvanceTrialMgr atMgr = Singleton<GameManager>.Instance.AdvanceTrialMgr;
        atMgr.LeftFightTimesChangedEvent += OnLeftFightTimesChanged;
    }

    void OnDestroy()
    {
        if (_openClosePanel != null)
        {
            _openClosePanel.OnOpenStartEvent -= OnPanelOpenStart;
        }
        GameManager gameMgr = Singleton<GameManager>.Instance;
        if (gameMgr != null)
        {
            gameMgr.AdvanceTrialMgr.LeftFightTimesChangedEvent -= OnLeftFightTimesChanged;
        }
    }

    private void OnPanelOpenStart(object param)
    {
        UpdateReward();
        UpdateStar();
        UpdateFightTimes();
    }

    private void OnLeftFightTimesChanged()
    {
        // Changes made while the panel is closed are skipped, because OnPanelOpenStart redraws the
        // count on the next open.
        if (!_openClosePanel.IsOpened)
        {
            return;
        }

        UpdateFightTimes();
    }

   

    private void UpdateFightTimes()
    {
        int leftTimes = Singleton<GameManager>.Instance.AdvanceTrialMgr.LeftFightTimes;
        // The total shown is the setting's DefaultTicket; with 2 left of 5, text 2519 is formatted
        // with 2 and 5.
        int totalTimes = AdvanceTrialMgr.GetAdvanceTrialSetting().DefaultTicket;
        labelLeftTimes.text = string.Format(LanUtil.GetLanStr(2519), leftTimes, totalTimes);
    }

    private void UpdateStar()
    {
        AdvanceTrialMgr atMgr = Singleton<GameManager>.Instance.AdvanceTrialMgr;
        AdvanceTrialLevelConfig levelConfig = AdvanceTrialMgr.GetAdvanceTrialConfig(atMgr.CurAdvanceTrialId);
        int rewardStars = levelConfig.RewardStars;

        int starCount = _starList.Count;
        // A RewardStars above the sprite count logs in debug builds and returns, leaving the
        // previous stars showing.
        if (rewardStars > starCount)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("Invalid RewardStars:{0} bigger than _starList count:{1}", rewardStars, starCount));
            }
            return;
        }
        // With 5 sprites and RewardStars 3, indices 0 to 2 are shown and 3 and 4 are hidden.
        for (int i = 0; i < _starList.Count; ++i)
        {
            _starList[i].gameObject.SetActive(i < levelConfig.RewardStars);
        }
        // Repositions after toggling so the grid lays out only the visible stars.
        starGrid.Reposition();
    }
    private void UpdateReward()
    {
        AdvanceTrialMgr atMgr = Singleton<GameManager>.Instance.AdvanceTrialMgr;
        AdvanceTrialLevelConfig levelConfig = AdvanceTrialMgr.GetAdvanceTrialConfig(atMgr.CurAdvanceTrialId);

        RewardItem[] rewardItems = levelConfig.RewardItemId;
        int rewardCount = rewardItems.Length;
        int i = 0;
        // i is shared with the next loop: this one fills slots 0 to rewardCount-1, and the next
        // one hides the rest.
        for (; i < rewardCount; ++i)
        {
            ItemIconInfo iconInfo = null;
            if (i < _rewardList.Count)
            {
                iconInfo = _rewardList[i];
            }
            else
            {
                // Rewards beyond the pool size get a clone of the template, placed at its position
                // and rotation.
                Transform t = _rewardIcon.transform;
                iconInfo = Instantiate(_rewardIcon, t.position, t.rotation) as ItemIconInfo;
                // The clone is parented under the template's parent, then given the template's
                // local scale.
                iconInfo.transform.parent = t.parent;
                iconInfo.transform.localScale = t.localScale;
                _rewardList.Add(iconInfo);
            }
            iconInfo.gameObject.SetActive(true);
            iconInfo.SetItem(rewardItems[i].itemId, rewardItems[i].itemCount, null, 0);
        }

        // For a pool of 6 after a 6-reward level and now 3 rewards, slots 3 to 5 are hidden, not
        // destroyed.
        rewardCount = _rewardList.Count;
        for (; i < rewardCount; ++i)
        {
            _rewardList[i].gameObject.SetActive(false);
        }
        rewardGrid.Reposition();
    }
}
