/*
 * Holds the rate-score list received from the server and sends score requests. ResSmallGameInfo
 * replaces the whole list with the one the message provides, and RateScoreList exposes that same
 * list object.
 */
using System.Collections.Generic;
using UnityEngine;

public class SmallGameMgr : GameSystem
{
    private List<RateScore> _rateScoreList = new List<RateScore>();
    public List<RateScore> RateScoreList
    {
        get
        {
            return _rateScoreList;
        }
    }

    public SmallGameMgr()
        : base()
    {

    }

    public override void Destroy()
    {
        base.Destroy();
    }

    public override void Init()
    {
        base.Init();
    }

    public override void OnLogin(bool isInit)
    {
        if (!isInit)
        {
            return;
        }
    }

    /// <summary>
    /// The field is pointed at a new list, so callers that kept an earlier RateScoreList still hold
    /// the old one. An empty result is logged only in debug builds.
    /// </summary>
    public void ResSmallGameInfo(Message msg)
    {
        ResSmallGameinfoMessage tempMsg = msg as ResSmallGameinfoMessage;
        _rateScoreList = tempMsg.GetSmallGameInfo();
        if (_rateScoreList.Count == 0 && Global.DEBUG)
        {
            Debug.Log("ResSmallGameinfoMessage smallGameInfo's count zero");
        }
    }

    /// <summary>
    /// A score of zero is never sent; negative scores are sent.
    /// </summary>
    public void ReqSmallgameScore(int score)
    {
        if (score == 0)
        {
            if (Global.DEBUG)
            {
                Debug.Log("ReqSmallGameScoreMessage score is:" + score);
            }
            return;
        }
        ReqSmallGameScoreMessage msg = new ReqSmallGameScoreMessage();
        msg.Score = score;
        Singleton<UnityNetWork>.Instance.SendMessage(msg, false);
    }
}
