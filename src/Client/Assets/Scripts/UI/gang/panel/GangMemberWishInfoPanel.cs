/*
 * Shows one gang member's wish: name and level, offline time, head icon, the wished item, and
 * progress of items received against the maximum, plus a give button and a not-enough-items label.
 * SetGangMemberWishInfo fills the row from a GangPray and the member record looked up by its
 * player id, then UpdateGiveBtn asks the wish manager whether this player can be given to now. The
 * give button hands the prayed item to that player through the wish manager. The detail button
 * opens the member detail panel, waiting for the character-info event when the cached info is not
 * yet newest.
 */
using System.Text;
using UnityEngine;

public class GangMemberWishInfoPanel : MonoBehaviour
{
    public UILabel playerNameAndLevel;
    public UILabel notEnoughItem;
    public UILabel labelProgress;
    public UILabel awayTime;
    public UISlider progress;

    public UIButton giveBtn;
    public UIEventTrigger memberDetailBtn;
    public CharacterHeadIcon headIcon;
    public ItemIconInfo wishItemInfo;

    long _playerId;

    void Awake()
    {
        if (playerNameAndLevel == null || headIcon == null || giveBtn == null || wishItemInfo == null || labelProgress == null ||
           progress == null || notEnoughItem == null || memberDetailBtn == null || awayTime == null)
        {
            if (Global.DEBUG)
                Debug.LogError("(GangMemberWishInfoPanel)Bind Error: bind objects can not be null.");

            return;
        }

        EventDelegate.Add(giveBtn.onClick, OnGiveClick);
        EventDelegate.Add(memberDetailBtn.onClick, OnMemberDetailClick);
    }

    public long PlayerId
    {
        get { return _playerId; }
    }

	public void SetGangMemberWishInfo(GangWishMgr.GangPray gangPray)
	{
        GameManager gameMgr = Singleton<GameManager>.Instance;
        GangManager gangMgr = gameMgr.GangMgr;

        GangPrayInfo gangPrayInfo = gangPray.Info;
        // The member record is used without a null check, so the praying player must be in the
        // gang manager's member list.
        GangMemberInfo memberInfo = gangMgr.GetGangMemberInfoByPlayerID(gangPrayInfo.PlayerId);
        // Hidden here and shown again only by UpdateGiveBtn when the wish manager reports no item.
        notEnoughItem.gameObject.SetActive(false);

        _playerId = gangPrayInfo.PlayerId;
        StringBuilder sb = Global.defaultStringBuilder;
        sb.Clear();
        sb.Append(memberInfo.Name);
        sb.Append("\n");
        sb.AppendFormat(LanUtil.GetLanStr(4646), memberInfo.Level);
        playerNameAndLevel.text = sb.ToString();
        awayTime.text = GangJoinMgr.GetGangOffLineTime(memberInfo.OfflineTime);

        headIcon.UpdateHead(memberInfo.Character, memberInfo.StageLevel, memberInfo.GrowthLevel, true);

        wishItemInfo.SetItem(gangPray.ItemId);

        GangWishMgr gangWishMgr = gameMgr.GangWishMgr;
        if (labelProgress != null)
        {
            labelProgress.text = string.Format(LanUtil.GetLanStr(1004), gangPray.ItemCount, gangPray.MaxItemCount);
        }

        if (progress != null)
        {
            // Fraction of the wish filled, guarded so a zero maximum shows an empty bar instead of
            // dividing by zero; example: 3 of 5 gives 0.6.
            progress.value = gangPray.MaxItemCount == 0 ? 0 : (float)gangPray.ItemCount / gangPray.MaxItemCount;
        }

        UpdateGiveBtn();
	}

    /// <summary>
    /// Can be called on its own to refresh the button. It does nothing until a wish has set the
    /// player id; afterwards HasNoItem shows the label, Success shows the button, and any other
    /// state hides both.
    /// </summary>
    public void UpdateGiveBtn()
    {
        if (_playerId == 0)  return;

        GangWishMgr.GivenState givenState = Singleton<GameManager>.Instance.GangWishMgr.CanGiven(_playerId);
        this.notEnoughItem.gameObject.SetActive(givenState == GangWishMgr.GivenState.HasNoItem);
        giveBtn.gameObject.SetActive(givenState == GangWishMgr.GivenState.Success);
    }

    void OnGiveClick()
    {
        Singleton<GameManager>.Instance.GangWishMgr.GivePrayItem(_playerId);
    }

    void OnMemberDetailClick()
    {
        GangManager gangMgr = Singleton<GameManager>.Instance.GangMgr;
        gangMgr.GetGangMemberDetailInfo(_playerId);

        bool isNewestInfos = gangMgr.IsNewestGangMemberCharacterInfos(_playerId);
        if (isNewestInfos)
        {
            Singleton<UIManager>.Instance.OpenPanel(PanelType.GangMemberDetailPanel, false, _playerId);
        }
        else
        {
            // Removing before adding keeps exactly one handler subscribed however often the button
            // is clicked while waiting.
            Singleton<GameManager>.Instance.GangMgr.OnGangMemberCharactersInfoChangedEvent -= OnGangMemberCharactersInfoChanged;
            Singleton<GameManager>.Instance.GangMgr.OnGangMemberCharactersInfoChangedEvent += OnGangMemberCharactersInfoChanged;
        }
    }

    void OnGangMemberCharactersInfoChanged(long playerId)
    {
        // Ignores events for other players or while inactive, leaving the subscription until this
        // player's info arrives.
        if (!gameObject.activeInHierarchy || _playerId != playerId)
            return;

        Singleton<GameManager>.Instance.GangMgr.OnGangMemberCharactersInfoChangedEvent -= OnGangMemberCharactersInfoChanged;
        Singleton<UIManager>.Instance.OpenPanel(PanelType.GangMemberDetailPanel, false, _playerId);
    }

    void OnDestroy()
    {
        // Removes the handler on every destroy, since no flag records whether it was added.
        Singleton<GameManager>.Instance.GangMgr.OnGangMemberCharactersInfoChangedEvent -= OnGangMemberCharactersInfoChanged;
    }
}
