/*
 * Fills one player level ranking row and reports clicks on it. UpdateRankInfo writes the labels,
 * the top-rank tag and the background tint, and records the player id. A click on clickTrigger
 * then raises CheckPlayerInfoEvent with that id for the owning panel to handle. The rank shown is
 * taken from the bean, not from the row's list position.
 */
using System.Text;
using UnityEngine;

public class PlayerLevelRankItem : MonoBehaviour
{
    /// <summary>
    /// Raised with the id of the player most recently bound to this row.
    /// </summary>
    public event Callback<long> CheckPlayerInfoEvent;

    public CharacterHeadIcon headIcon;
    public UILabel rankNumLab;
    public UILabel playerNameAndVipLab;
    public UILabel gangNameLab;
    public UILabel levelLab;
    public UILabel rewardLab;
    public UISprite topSpecialTagSpr;
    public UISprite backgroundSpr;
    public PlayerLevelRankPanel playerLevelRankPanel;
    public UIEventTrigger clickTrigger;

    /// <summary>
    /// Overwritten on every UpdateRankInfo, so a reused row always reports the player it currently
    /// shows.
    /// </summary>
    private long _playerId;

    void Awake()
    {
        if (headIcon == null ||
            rankNumLab == null ||
            playerNameAndVipLab == null ||
            gangNameLab == null ||
            levelLab == null ||
            rewardLab == null ||
            topSpecialTagSpr == null ||
            backgroundSpr == null ||
            playerLevelRankPanel == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("PlayerLevelRankItem bind error");
            }

            return;
        }

        // clickTrigger sits outside the bind check and is optional; without it, the row never
        // raises CheckPlayerInfoEvent.
        if (clickTrigger != null)
        {
            EventDelegate.Add(clickTrigger.onClick, OnCheckPlayerDetail);
        }
    }

    public void UpdateRankInfo(PlayerLevelRankBean rankInfo)
    {
        _playerId = rankInfo.PlayerId;

        headIcon.UpdateHead(rankInfo.CharacterId, rankInfo.StageLevel, rankInfo.GrowthLevel, true);
        int rank = rankInfo.Rank;
        StringBuilder sb = Global.defaultStringBuilder;

        sb.Clear();
        rankNumLab.text = sb.AppendFormat(LanUtil.GetLanStr(6901), rank).ToString();

        sb.Clear();
        playerNameAndVipLab.text = sb.AppendFormat(LanUtil.GetLanStr(6919), rankInfo.PlayerName, rankInfo.VipLevel).ToString();

        sb.Clear();
        // With no gang name, the same format 6916 is filled with placeholder text 6809.
        if (string.IsNullOrEmpty(rankInfo.GangName))
        {
            gangNameLab.text = sb.AppendFormat(LanUtil.GetLanStr(6916), LanUtil.GetLanStr(6809)).ToString();
        }
        else
        {
            gangNameLab.text = sb.AppendFormat(LanUtil.GetLanStr(6916), rankInfo.GangName).ToString();
        }

        sb.Clear();
        levelLab.text = sb.AppendFormat(LanUtil.GetLanStr(6918), rankInfo.PlayerLevel).ToString();

        sb.Clear();
		//等級獎勵取得
        GameManager gm = Singleton<GameManager>.Instance;
        // The reward amount is looked up by rank from the manager and shown with format 2004.
        int award = gm.CharacterRankMgr.GetPlayerLevelRankingAward(rank);
        rewardLab.text = sb.AppendFormat(LanUtil.GetLanStr(2004), award).ToString();

        long curPlayerId = gm.MainPlayer.PlayerInfo.PlayerId;
        // The viewer's own row is tinted GreenYellow by comparing this row's id with the main
        // player's id.
        int colorId = (rankInfo.PlayerId == curPlayerId) ? (int)ColorEnum.GreenYellow : (int)ColorEnum.SilverWhite;
        backgroundSpr.color = Singleton<ColorConfig>.Instance.GetColor(colorId);

        // The tag rule is the same as for gangs: rank N uses entry N - 1 when N is within the list
        // count; otherwise the tag is hidden.
        if (rank <= playerLevelRankPanel.topSpecialTagSprString.Count)
        {
            topSpecialTagSpr.gameObject.SetActive(true);
            topSpecialTagSpr.spriteName = playerLevelRankPanel.topSpecialTagSprString[rank - 1];
        }
        else
        {
            topSpecialTagSpr.gameObject.SetActive(false);
        }
    }

    private void OnCheckPlayerDetail()
    {
        if (CheckPlayerInfoEvent != null)
        {
            CheckPlayerInfoEvent(_playerId);
        }
    }
}
