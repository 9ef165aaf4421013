/*
 * Fills the soul-trial battle header each time the panel opens, taking the trial name from the
 * current trial's config and the opponent's name from the soul-trial manager.
 */
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class SoulTrialBattle : MonoBehaviour
{
    public UILabel trailTimes = null;
    public UILabel playerName = null;

    private OpenClosePanel _openClosePanel = null;

    public void Awake()
    {
        // If either label is unbound, no open handler is attached, so the labels are never filled.
        if(trailTimes == null || playerName == null)
        {
            if(Global.DEBUG)
                Debug.LogWarning("soulTrailPanel bind error!");
            return;
        }

        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnPanelOpenStart;
    }

    private void OnPanelOpenStart(object param)
    {
        SoulTrialMgr mgr = Singleton<GameManager>.Instance.SoulTrialMgr;
        SoulTrialConfig cfg = Singleton<ConfigManager>.Instance.SoulTrial.GetConfigById(mgr.CurSoulTrialId);
        trailTimes.text = LanUtil.GetLanStr(cfg.Name);
        playerName.text = string.Format(LanUtil.GetLanStr(3821), mgr.SoulTrialOppenentInfo.PlayerName);
    }
}
