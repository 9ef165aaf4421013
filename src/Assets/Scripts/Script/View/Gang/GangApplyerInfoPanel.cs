/*
 * Shows one applicant's head icon, name with level and fight power, and sends accept, refuse or
 * view-detail actions for the player id stored by the last UpdateInfo call.
 */
using UnityEngine;

public class GangApplyerInfoPanel : MonoBehaviour
{
    public CharacterHeadIcon headIcon;
    public UILabel playerNameAndLevel;
    public UILabel fightAbility;
    public UIButton refuseBtn;
    public UIButton acceptBtn;
    public UIButton viewDetailBtn;

    /// <summary>
    /// Set only by UpdateInfo; before the first call the buttons act on 0.
    /// </summary>
    private long _playerID;

    private void Awake()
    {
        if (headIcon == null || playerNameAndLevel == null || fightAbility == null || refuseBtn == null || acceptBtn == null || viewDetailBtn == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("Bind Error: bind objects can not be null.");
            }
            return;
        }

        EventDelegate.Add(refuseBtn.onClick, OnRefusedClick);
        EventDelegate.Add(acceptBtn.onClick, OnApprovedClick);
        EventDelegate.Add(viewDetailBtn.onClick, OnViewDetailClick);
    }

    private void OnRefusedClick()
    {
        GangApplyerMgr mgr = Singleton<GameManager>.Instance.GangMgr.GangApplyerMgr;
        mgr.DealApplyer(false, _playerID);
    }

    private void OnApprovedClick()
    {
        GangApplyerMgr mgr = Singleton<GameManager>.Instance.GangMgr.GangApplyerMgr;
        mgr.DealApplyer(true, _playerID);
    }

    private void OnViewDetailClick()
    {
        // Opens the other-player panel only when the manager already holds a detail for this
        // applicant; otherwise the click has no effect.
        ApplyerDetail detail = Singleton<GameManager>.Instance.GangMgr.GangApplyerMgr.GetApplyerDetail(_playerID);
        if (detail != null)
        {
            OtherPlayerInfo.PlayerInfo info = new OtherPlayerInfo.PlayerInfo(SystemType.Gang, _playerID);
            Singleton<UIManager>.Instance.OpenPanel(PanelType.OtherPlayerInfoPanel, false, info);
        }
    }

    public void UpdateInfo(GangApplyerInfo info)
    {
        _playerID = info.PlayerId;
        headIcon.UpdateHead(info.Character, info.StageLevel, info.GrowthLevel, true);

        // The builder is a shared global, so it is cleared before each of its two uses and its
        // text is copied out with ToString before it is reused.
        System.Text.StringBuilder sb = Global.defaultStringBuilder;
        sb.Clear();
        sb.Append(info.Name);
        // The localized format string receives the level as its only argument and is appended
        // after the name.
        sb.Append(string.Format(LanUtil.GetLanStr(4646), info.Level));
        playerNameAndLevel.text = sb.ToString();

        sb.Clear();
        sb.Append(string.Format(LanUtil.GetLanStr(4643), info.FightPower));
        fightAbility.text = sb.ToString();
    }
}
