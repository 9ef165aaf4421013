/*
 * Shows one entry in the joinable gang list and sends a join or apply request for it.
 * UpdateGangInfo stores the gang id and fills the flag, name, member count, query id and notice.
 * It picks between the applied icon and the join button, whose text depends on whether approval is
 * needed.
 */
using System.Text;
using UnityEngine;

public class JoinableGangInfoItem : MonoBehaviour
{
    public UIButton joinBtn = null;
    public UILabel joinBtnText = null;
    public Transform alreadyApplyIcon = null;
    public GangFlagInfo gangFlag = null;
    public UILabel gangNameAndMemberCount = null;
    public UILabel queryIdLab = null;
    public UILabel gangNotice = null;
    public GangJoinPanel gangJoinPanel = null;

    private long _gangId = 0;
    /// <summary>
    /// Returns the id from the last UpdateGangInfo call, or 0 before the first call.
    /// </summary>
    public long GangId { get { return _gangId; } }

    private void Awake()
    {
        if (null == joinBtn || null == gangFlag || null == gangNameAndMemberCount || null == gangNotice
            || null == joinBtnText || null == queryIdLab)
        {
            if (Global.DEBUG) Debug.LogWarning("(GangInfoOnJoinPanel)Bind Error: bind objects can not be null.");
            // On this early return the join button is never wired.
            return;
        }
        EventDelegate.Add(joinBtn.onClick, OnJoinClick);
    }

    private void OnJoinClick()
    {
        // The bool result is not checked, so this class does not redraw the row after the request.
        GameManager.Instance.GangMgr.GangJoinMgr.ApplyJoinGang(_gangId);
    }

    public void UpdateGangInfo(GangInfo gangInfo)
    {
        _gangId = gangInfo.GangId;
        // Both buttons are reset first so a reused row never shows both.
        joinBtn.gameObject.SetActive(false);
        alreadyApplyIcon.gameObject.SetActive(false);

        gangFlag.Init(gangInfo.Flag);
        StringBuilder sb = Global.defaultStringBuilder;
        sb.Clear();
        int maxNum = GameManager.Instance.GangLevelMgr.GetMaxGangMemberNum(gangInfo.GangLevel);
        gangNameAndMemberCount.text = sb.AppendFormat(LanUtil.GetLanStr(4859), gangInfo.Name, gangInfo.GangLevel, gangInfo.Num, maxNum).ToString();

        sb.Clear();
        queryIdLab.text = sb.AppendFormat(LanUtil.GetLanStr(4865), gangInfo.QueryId).ToString();

        gangNotice.text = gangInfo.Notice;
        // Applyed == 1 shows the pending icon. Otherwise the join button appears, labeled 4623
        // when approval is needed and 4624 otherwise.
        if (gangInfo.Applyed == 1)
        {
            alreadyApplyIcon.gameObject.SetActive(true);
            joinBtn.gameObject.SetActive(false);
        }
        else
        {
            alreadyApplyIcon.gameObject.SetActive(false);
            joinBtn.gameObject.SetActive(true);
            if (gangInfo.ApplyFlag == (int)GangJoinNeedApplyFlag.Need)
            {
                joinBtnText.text = LanUtil.GetLanStr(4623);
            }
            else
            {
                joinBtnText.text = LanUtil.GetLanStr(4624);
            }
        }
    }
}
