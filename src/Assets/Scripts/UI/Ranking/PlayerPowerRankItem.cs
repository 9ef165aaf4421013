/*
 * Fills one row of the player power ranking from a PlayerFightingRankBean and reports clicks on
 * that row. PlayerPowerRankPanel calls UpdateRankInfo with a 1-based rank. That call stores the
 * player id, writes each label from a localized format string through a shared StringBuilder, and
 * looks up the reward points for that rank. A click on the trigger raises CheckPlayerInfoEvent
 * with the stored id, and the panel subscribes to that event.
 */
using System;
using System.Text;
using UnityEngine;

public class PlayerPowerRankItem : MonoBehaviour
{
    public CharacterHeadIcon headIcon;
    public UILabel rankNumLab;
    public UILabel playerNameAndVipLab;
    public UILabel gangNameLab;
    public UILabel powerLab;
    public UILabel rewardLab;
    public UISprite topSpecialTagSpr;
    public UISprite backgroundSpr;

    public PlayerPowerRankPanel playerPowerRankPanel;

    /// <summary>
    /// Raised with the id stored by the last UpdateRankInfo call; the id is still 0 if no update
    /// has run.
    /// </summary>
    public event Callback<long> CheckPlayerInfoEvent;

    public UIEventTrigger clickTrigger;
    private long _playerId;

    void Awake()
    {
        if (headIcon == null
            || rankNumLab == null
            || playerNameAndVipLab == null
            || gangNameLab == null
            || powerLab == null
            || rewardLab == null
            || topSpecialTagSpr == null
            || backgroundSpr == null
            || playerPowerRankPanel == null)
        {
            if (Global.DEBUG) Debug.LogWarning("PlayerPowerRankItem bind error");
            return;
        }

        // The click hookup is optional, but it is also skipped when any required reference is
        // missing, because the check above returns first.
        if (clickTrigger != null) EventDelegate.Add(clickTrigger.onClick, OnCheckPlayerDetail);
    }

    public void UpdateRankInfo(int rankId, PlayerFightingRankBean rank)
    {
        _playerId = rank.PlayerId;

        headIcon.UpdateHead(rank.CharacterId, rank.StageLevel, rank.GrowthLevel, true);

        // The builder is shared through Global, so it is cleared before each format; without a
        // Clear, the previous label's text would end up in front of the next one.
        StringBuilder defaultStrBuilder = Global.defaultStringBuilder;
        defaultStrBuilder.Clear();
        rankNumLab.text = defaultStrBuilder.AppendFormat(LanUtil.GetLanStr(6901), rankId).ToString();

        defaultStrBuilder.Clear();
        playerNameAndVipLab.text = defaultStrBuilder.AppendFormat(LanUtil.GetLanStr(6919), rank.PlayerName, rank.VipLevel).ToString();

        defaultStrBuilder.Clear();
        // A null or empty gang name falls back to a localized placeholder placed in the same
        // format string.
        if (string.IsNullOrEmpty(rank.GangName))
        {
            gangNameLab.text = defaultStrBuilder.AppendFormat(LanUtil.GetLanStr(6916), LanUtil.GetLanStr(6809)).ToString();
        }
        else
        {
            gangNameLab.text = defaultStrBuilder.AppendFormat(LanUtil.GetLanStr(6916), rank.GangName).ToString();
        }

        defaultStrBuilder.Clear();
        powerLab.text = defaultStrBuilder.AppendFormat(LanUtil.GetLanStr(6917), rank.Fighting).ToString();

        defaultStrBuilder.Clear();
        GameManager gameMgr = GameManager.Instance;
        int rewardPoint = gameMgr.CharacterRankMgr.GetPlayerPowerRankingAward(rankId);
        rewardLab.text = defaultStrBuilder.AppendFormat(LanUtil.GetLanStr(2004), rewardPoint).ToString();

        long mainPlayerId = gameMgr.MainPlayer.PlayerInfo.PlayerId;
        // The viewer's own row uses a different background color index from every other row.
        int colorIndex = rank.PlayerId == mainPlayerId ? 67 : 66;
        backgroundSpr.color = ColorConfig.Instance.GetColor(colorIndex);

        // Only ranks from 1 up to the number of configured tag sprites get a tag; with three
        // names, rank 3 uses index 2 and rank 4 hides the tag.
        if (rankId <= playerPowerRankPanel.topSpecialTagSprString.Count)
        {
            topSpecialTagSpr.gameObject.SetActive(true);
            topSpecialTagSpr.spriteName = playerPowerRankPanel.topSpecialTagSprString[rankId - 1];
        }
        else
        {
            topSpecialTagSpr.gameObject.SetActive(false);
        }
    }

    void OnCheckPlayerDetail()
    {
        if (CheckPlayerInfoEvent != null) CheckPlayerInfoEvent(_playerId);
    }
}
