/*
 * Shows one gang member's row: title text and icon by job, name and level, fight power, offline
 * time, today's activity against the gang maximum, a head icon, and whether the worship button
 * appears. SetGangMemberInfo fills the row and stores the player id and job that the properties
 * return and the click handlers use. The detail button asks the gang manager for the member's
 * detail info. It opens the detail panel at once if the cached character info is newest; otherwise
 * it subscribes to the gang manager's character-info event and opens the panel when that event
 * arrives for this player.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class GangMemberInfoPanel : MonoBehaviour
{
    public UILabel title;
    public UISprite titleIcon;
    public UILabel playerNameAndLevel;
    public UILabel fightAbility;
    public UILabel awayTime;
    public UILabel activiePointsLabel;

    public UIButton worshipBtn;
    public UIButton memberDetailBtn;
    public CharacterHeadIcon headIcon;
    public GameObject selfTagObj;

    long _playerID;
    int _job;

    /// <summary>
    /// True while OnGangMemberCharactersInfoChanged is subscribed to the gang manager's event;
    /// keeps the handler from being added twice and tells OnDisable and OnDestroy whether to remove
    /// it.
    /// </summary>
    bool _isRegistCharacterEvent;

    void Awake()
    {
        // If any bound widget is missing, the button handlers are never added, so clicks on this
        // row do nothing.
        if (title == null || titleIcon == null || playerNameAndLevel == null || fightAbility == null || awayTime == null || worshipBtn == null || headIcon == null ||
			memberDetailBtn == null || activiePointsLabel == null || selfTagObj == null)
        {
            if (Global.DEBUG)
                Debug.LogWarning("(ItemIconInfo)Bind Error: bind objects can not be null.");

            return;
        }
			
		EventDelegate.Add(worshipBtn.onClick, OnWorshipClick);
        EventDelegate.Add(memberDetailBtn.onClick, OnMemberDetailClick);
    }

    /// <summary>
    /// Drops a pending detail-info subscription, so a row hidden before the data arrives will not
    /// open the detail panel later; a new click subscribes again.
    /// </summary>
    void OnDisable()
    {
        if (_isRegistCharacterEvent)
        {
            Singleton<GameManager>.Instance.GangMgr.OnGangMemberCharactersInfoChangedEvent -= OnGangMemberCharactersInfoChanged;
            _isRegistCharacterEvent = false;
        }
    }

    void OnDestroy()
    {
        if (_isRegistCharacterEvent)
        {
            Singleton<GameManager>.Instance.GangMgr.OnGangMemberCharactersInfoChangedEvent -= OnGangMemberCharactersInfoChanged;
            _isRegistCharacterEvent = false;
        }
    }

    /// <summary>
    /// Requests detail info first, then checks whether the cached character info is already newest.
    /// If so the panel opens right away; if not, it waits for the change event, and repeated clicks
    /// while waiting add no second handler.
    /// </summary>
    void OnMemberDetailClick()
    {
        GangManager gangMgr = Singleton<GameManager>.Instance.GangMgr;
        gangMgr.GetGangMemberDetailInfo(_playerID);
        bool isNewestInfos = gangMgr.IsNewestGangMemberCharacterInfos(_playerID);
        if (isNewestInfos)
        {
            Singleton<UIManager>.Instance.OpenPanel(PanelType.GangMemberDetailPanel, false, _playerID);
        }
        else if (!_isRegistCharacterEvent)
        {
            Singleton<GameManager>.Instance.GangMgr.OnGangMemberCharactersInfoChangedEvent += OnGangMemberCharactersInfoChanged;
            _isRegistCharacterEvent = true;
        }
    }

    void OnGangMemberCharactersInfoChanged(long playerId)
    {
        // The event fires for any member, so only the one for this row's player, and only while
        // the row is active, opens the panel; other events leave the subscription in place.
        if (!gameObject.activeInHierarchy || _playerID != playerId)
            return;

        // Unsubscribes before opening, so later updates for the same player do not reopen the
        // panel.
        Singleton<GameManager>.Instance.GangMgr.OnGangMemberCharactersInfoChangedEvent -= OnGangMemberCharactersInfoChanged;
        _isRegistCharacterEvent = false;
        Singleton<UIManager>.Instance.OpenPanel(PanelType.GangMemberDetailPanel, false, _playerID);
    }

	void OnWorshipClick()
	{
        GangManager gangMgr = Singleton<GameManager>.Instance.GangMgr;
        // Only the three failure results below show a tip; any other result shows nothing from
        // this panel.
        WorshipOpertaionResult result = gangMgr.WorshipGangMember(_playerID);
        if (result == WorshipOpertaionResult.AlreadyWorshiped)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(4815));
        }
        else if (result == WorshipOpertaionResult.MemberNotInGang)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(4609));
        }
        else if (result == WorshipOpertaionResult.JobHigherThanPlayer)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(4610));
        }
	}

    public long PlayerId
    {
        get { return _playerID; }
    }

    public int Job
    {
        get { return _job; }
    }

	public void SetGangMemberInfo(GangMemberInfo memberInfo)
	{
        GameManager gameMgr = Singleton<GameManager>.Instance;
        GangManager gangMgr = gameMgr.GangMgr;

		// Id and job are stored first, since the title, icon, worship check and self tag below all
		// read them.
		_playerID = memberInfo.PlayerId;
		_job = memberInfo.Job;
		title.text = GetTitleText(_job);
        SetTitleIcon(_job);

        // Reuses a shared builder, cleared first so earlier text is not carried over; the name is
        // followed by the level in a localized pattern.
        StringBuilder sb = Global.defaultStringBuilder;
        sb.Clear();
        sb.Append(memberInfo.Name);
        sb.AppendFormat(LanUtil.GetLanStr(4646), memberInfo.Level);
        playerNameAndLevel.text = sb.ToString();
        fightAbility.text = string.Format(LanUtil.GetLanStr(4643), memberInfo.FightPower);
        headIcon.UpdateHead(memberInfo.Character, memberInfo.StageLevel, memberInfo.GrowthLevel, true);
        awayTime.text = GangJoinMgr.GetGangOffLineTime(memberInfo.OfflineTime);
        activiePointsLabel.text = string.Format(LanUtil.GetLanStr(4820), memberInfo.TodayActive, gangMgr.MaxGangMemberActive);

        // 职位, 判断是否可以膜拜
        int maxWorshipTimes = Singleton<ConfigManager>.Instance.GangSetting.Worshiptime;
        List<long> worshipPlayers = gangMgr.SelfActivityInfo.GetWorshipPlayers();
        byte selfJob = gangMgr.SelfMemberInfo.Job;
        // Worship is offered only while the number of players already worshipped is below the
        // configured maximum. Under that cap, a member with the same job as self qualifies only
        // when both have job 1; otherwise the member's job value must be numerically smaller than
        // self's. A player already in the list is excluded either way. Example: self job 3, cap 2,
        // list holds one other id: a job 2 member shows the button, a job 4 member does not.
        if (worshipPlayers.Count < maxWorshipTimes)
        {
            bool isWorship = worshipPlayers.Contains(memberInfo.PlayerId);
            if (_job == selfJob && selfJob == 1)
                EnableWorship(!isWorship);
            else EnableWorship(_job < selfJob && !isWorship);
        }
        else
        {
            EnableWorship(false);
        }
        // The tag is shown whenever the member's job equals the local player's job.
        selfTagObj.SetActive(selfJob == _job);
	}

    void SetTitleIcon(int job)
    {
        GangSetting gangSetting = Singleton<ConfigManager>.Instance.GangSetting;
        // Jobs above the configured DealApplyer value get no icon.
        if (job > gangSetting.DealApplyer)
        {
            titleIcon.gameObject.SetActive(false);
            return;
        }

        IdPair[] jobIdIdPaires = Singleton<ConfigManager>.Instance.IconConfig.GetConfigById(9).IdList;
        // Job n uses entry n-1 of icon config 9's list, and any job at or past the list length
        // uses the last entry. Example: with 3 entries, job 2 uses index 1 and job 5 uses index 2.
        int index = job < jobIdIdPaires.Length ? job - 1 : jobIdIdPaires.Length - 1;
        ResourceConfig resConfig = null;
        ResourceConfig.Resource resource = ResourceConfig.GetResource(ResourceConfig.ResourceType.Icon, jobIdIdPaires[index].value, out resConfig);
        // If no icon resource is found, the sprite keeps its previous atlas, name and active
        // state.
        if (resource != null)
        {
            titleIcon.atlas = resConfig.IconAtlas;
            titleIcon.spriteName = resource.iconSprite;
            titleIcon.gameObject.SetActive(true);
        }
    }

    public void EnableWorship(bool isEnable)
    {
        worshipBtn.gameObject.SetActive(isEnable);
    }

    /// <summary>
    /// Jobs 1 to 10 each map to their own localized title; any other value falls back to one shared
    /// string.
    /// </summary>
    static string GetTitleText(int job)
    {
        switch (job)
        {
            case 1:
                return LanUtil.GetLanStr(4632);
            case 2:
                return LanUtil.GetLanStr(4633);
            case 3:
                return LanUtil.GetLanStr(4634);
            case 4:
                return LanUtil.GetLanStr(4635);
            case 5:
                return LanUtil.GetLanStr(4636);
            case 6:
                return LanUtil.GetLanStr(4637);
            case 7:
                return LanUtil.GetLanStr(4638);
            case 8:
                return LanUtil.GetLanStr(4639);
            case 9:
                return LanUtil.GetLanStr(4640);
            case 10:
                return LanUtil.GetLanStr(4641);
            default:
                return LanUtil.GetLanStr(4642);
        }
    }
}
