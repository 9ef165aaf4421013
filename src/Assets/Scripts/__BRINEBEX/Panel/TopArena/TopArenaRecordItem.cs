/*
 * Fills one row of the arena fight record list from a TopArenaFightRecord. It reports the row's
 * record id through CheckEvent when CheckDetail is invoked. SetRecordData must run before
 * CheckDetail, because _recordId is set only there.
 */
using UnityEngine;

public class TopArenaRecordItem : MonoBehaviour
{
    public UILabel labelTime;
    public UILabel labelResult;
    public UILabel labelScore;
    public UILabel labelPlayerName;
    public UILabel labelScoreResult;

    public event Callback<long> CheckEvent;

    /// <summary>
    /// Id of the record last passed to SetRecordData. It stays 0 until then, so calling CheckDetail
    /// before any data raises 0.
    /// </summary>
    private long _recordId;

    void Awake()
    {
        if (labelTime == null || labelResult == null || labelScore == null || labelPlayerName == null || labelScoreResult == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("TopArenaRecordItem component not bind!");
            }
        }
    }

    public void SetRecordData(TopArenaFightRecord info)
    {
        _recordId = info.RecordId;
        // FightTime is multiplied by 60 before formatting, so a FightTime of 5 passes 300 to
        // FormatPassedTime.
        labelTime.text = StringBuilderExtension.FormatPassedTime(info.FightTime * 60);

        bool isWin = (info.IsWin == 1);
        string result = isWin ? LanUtil.GetLanStr(104518) : LanUtil.GetLanStr(104519);
        int colorId = isWin? 13 : 14;
        labelResult.text = result;
        // The same win or lose colour is reused for labelScoreResult below.
        Color textColor = Singleton<ColorConfig>.Instance.GetColor(colorId);
        labelResult.color = textColor;

        labelPlayerName.text = string.Format(LanUtil.GetLanStr(4543), info.OppoCharacter.ServerName, info.OppoCharacter.PlayerName);
        labelScoreResult.text = info.Result;
        labelScoreResult.color = textColor;

        int changeScore = info.ScoreChange;
        string scoreStr = string.Empty;
        // Only a positive change uses the first template. Zero and negative changes use the second
        // template with the magnitude, so -12 is shown as 12.
        if (changeScore > 0)
        {
            scoreStr = string.Format(LanUtil.GetLanStr(104510), changeScore);
        }
        else
        {
            scoreStr = string.Format(LanUtil.GetLanStr(104511), Mathf.Abs(changeScore));
        }
        labelScore.text = string.Format(LanUtil.GetLanStr(6542), info.MyCharacter.Score, scoreStr);
    }

    public void CheckDetail()
    {
        if (CheckEvent != null)
        {
            CheckEvent(_recordId);
        }
    }
}
