/*
 * Fills a reward preview popup for one trial id, which arrives as the open parameter. It shows the
 * gold reward from the manager and the trial points and energy reward from that trial's config,
 * and it shows a multiplier badge whenever the manager's reward multiplier is above 1. Start hooks
 * the panel's open-start event and the manager's multiplier-change event, and OnDestroy unhooks
 * both. Multiplier changes are ignored while the popup is closed, because each open recomputes the
 * badge anyway.
 */
using UnityEngine;

public class SoulTrialRewardPrevewPanel : MonoBehaviour
{
    public ItemIconInfo gold;
    public ItemIconInfo soulTrialCurrency;
    public GameObject multiplyRewardObj;
    public UILabel multiplyRewardLab;
    public ItemIconInfo health;
    public UIGrid rewardGrid;
    private OpenClosePanel _openClosePanel;

    void Start()
    {
        // Missing bindings are only reported, and only when Global.DEBUG is set; Start carries on
        // and hooks the events either way.
        if (
            gold == null ||
            soulTrialCurrency == null ||
            multiplyRewardObj == null ||
            multiplyRewardLab == null ||
            health == null ||
            rewardGrid == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("SoulTrialRewardPreview componnet not bind!");
            }
        }
        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnOpenStart;

        Singleton<GameManager>.Instance.SoulTrialMgr.OnRewardMultiplyChangeEvent += OnRewardMultiplyChange;
    }

    private void OnOpenStart(object param)
    {
        SoulTrialMgr mgr = Singleton<GameManager>.Instance.SoulTrialMgr;
        // The param is unboxed straight to int, so whoever opens this panel must pass the trial id
        // as an int. SoulTrialLevelPanel.OnCheckReward does this through rewardPreview.Open(false,
        // soulTrialId).
        int soulTrialId = (int)param;
        float gold = mgr.GetGoldReward(soulTrialId);
        // The cast truncates the float reward toward zero, so 150.9 gold is shown as 150.
        this.gold.SetItem(2, (int)gold);

        SoulTrialConfig config = SoulTrialMgr.GetSoulTrialConfig(soulTrialId);
        // Stays 0 when the config lookup returns null. The health icon is then hidden below, and
        // soulTrialCurrency keeps whatever item it was last given.
        int healthReward = 0;
        if (config != null)
        {
            soulTrialCurrency.SetItem(9, config.TrialPoint);
            healthReward = config.EnergyReward;
        }

        bool hasEnergyReward = (healthReward > 0);
        health.gameObject.SetActive(hasEnergyReward);
        if (hasEnergyReward)
        {
            health.SetItem(7, healthReward);
        }
        // Re-lays out the grid after health's active state may have changed.
        rewardGrid.Reposition();
        UpdateRewardMultiply();
    }

    private void OnDestroy()
    {
        if (_openClosePanel != null)
        {
            _openClosePanel.OnOpenStartEvent -= OnOpenStart;
        }
        GameManager mgr = Singleton<GameManager>.Instance;
        if (mgr != null)
        {
            mgr.SoulTrialMgr.OnRewardMultiplyChangeEvent -= OnRewardMultiplyChange;
        }
    }

    public void Close()
    {
        _openClosePanel.ClosePanel();
    }

    private void OnRewardMultiplyChange()
    {
        // Skipped while closed, since OnOpenStart calls UpdateRewardMultiply on every open.
        if (!_openClosePanel.IsOpened)
        {
            return;
        }
        UpdateRewardMultiply();
    }

    private void UpdateRewardMultiply()
    {
        int mul = Singleton<GameManager>.Instance.SoulTrialMgr.RewardMulitply;
        // A multiplier of 1 or less hides the badge; a multiplier of 3 shows it, with 3 formatted
        // into the localized pattern.
        if (mul > 1)
        {
            multiplyRewardObj.SetActive(true);
            multiplyRewardLab.text = string.Format(LanUtil.GetLanStr(101001), mul);
        }
        else
        {
            multiplyRewardObj.SetActive(false);
        }
    }
}
