/*
 * Fills one arena defence-log row from an ArenaDefendInfo: result, elapsed time, opponent name,
 * rank change, the opponent team's fighting ability and its character heads. Text is built in the
 * shared Global.defaultStringBuilder, which is cleared before each use.
 */
using System.Collections.Generic;
using UnityEngine;


public class ArenaDefendItem : MonoBehaviour
{
    public UILabel bSuccesLabel;

    public UILabel timeLabel;

    public UILabel opponentName;

    public UILabel fightingLabel;

    public UILabel rankChangeLabel;

    public List<CharacterHeadIcon> headList = new List<CharacterHeadIcon>();

	// Use this for initialization
	void Awake () {
        if(bSuccesLabel == null || timeLabel == null || opponentName == null || fightingLabel == null || rankChangeLabel == null || headList == null)
        {
            if (Global.DEBUG)
            {
                UnityEngine.Debug.LogError("ArenaDefendItem bind error");
            }
            return;
        }
	}
	

    public void InitArenaDefendItem(ArenaDefendInfo info)
    {
        string label;
        Color color;
        // Only IsWin 1 counts as a win; any other value shows the loss text and colour.
        if (info.IsWin == 1)
        {
			label = LanUtil.GetLanStr (3207);
			color = Singleton<ColorConfig>.Instance.GetColor (13);
        }
        else
        {
			label = LanUtil.GetLanStr (3208);
			color = Singleton<ColorConfig>.Instance.GetColor (14);
        }
        bSuccesLabel.text = label;
        bSuccesLabel.color = color;

        UpdateDefendTime(info);

        System.Text.StringBuilder stringBuilder = Global.defaultStringBuilder;
        stringBuilder.Clear();
        stringBuilder.AppendFormat(LanUtil.GetLanStr(3212), info.PlayerName);
        opponentName.text = stringBuilder.ToString();

        string rankChangeString;
        // The new rank is shown only when it differs from the old one; otherwise a fixed
        // unchanged-rank text is used.
        if(info.NewRank != info.OldRank)
        {
            rankChangeString = string.Format(LanUtil.GetLanStr(2527), info.NewRank.ToString());
        }
        else
        {
            rankChangeString = LanUtil.GetLanStr(2516);
        }
        rankChangeLabel.text = rankChangeString;

        List<ArenaFightCharacterInfo> oppoCharacterInfos = info.GetOppoCharacterInfos();

        int fightingAbility = ArenaMgr.GetFightAbility(oppoCharacterInfos);

        stringBuilder.Clear();
        stringBuilder.AppendFormat(LanUtil.GetLanStr(3213), fightingAbility);
        fightingLabel.text = stringBuilder.ToString();

        SetCharacterHead(oppoCharacterInfos);
        
    }

    public void UpdateDefendTime(ArenaDefendInfo info)
    {
        // FightTime is made non-negative and multiplied by 60 before formatting. For example, a
        // FightTime of -5 or 5 becomes 300.
        int time = Mathf.Abs(info.FightTime);
        timeLabel.text = StringBuilderExtension.FormatPassedTime(time * 60);
    }


    private void SetCharacterHead(List<ArenaFightCharacterInfo> infoList)
    {
        // Head icons follow the character list in order. With 5 icons and 3 characters, the first
        // three are updated and the last two hidden; characters beyond the icon count are not
        // shown.
        for(int i =0 ;i< headList.Count; i++)
        {
            var headIcon = headList[i];
            bool active = i < infoList.Count;
            if (active)
            {
                var info = infoList[i];
                headIcon.UpdateHead(info.CharacterId, info.CharacterStageLevel, info.GrowthLevel);
            }
            headIcon.gameObject.SetActive(active);
        }
    }




}
