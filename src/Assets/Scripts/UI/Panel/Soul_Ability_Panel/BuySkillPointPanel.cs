/*
 * Asks the player whether to buy skill points and carries out the purchase through SoulAbilityMgr.
 * The notice text is filled when the panel starts opening and refilled on each skill point change
 * while the panel is open. Cancel closes the panel without buying.
 */
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class BuySkillPointPanel : MonoBehaviour
{
    public UILabel noticeLab;

    public UIButton cancelBtn;

    public UIButton okBtn;

    private OpenClosePanel _openClose;

    private void Awake()
    {
        if (null == this.noticeLab || null == this.cancelBtn || null == this.okBtn) {
            if (Global.DEBUG) {
                Debug.LogWarning("BuySkillPointPanel bind error");
            }
        }
        this._openClose = base.GetComponent<OpenClosePanel>();
        this._openClose.OnOpenStartEvent += new Callback<object>(this.OnOpenStart);
        EventDelegate.Add(this.okBtn.onClick, new EventDelegate.Callback(this.OnBuySkillPoint));
        EventDelegate.Add(this.cancelBtn.onClick, new EventDelegate.Callback(this.OnCancelBuy));
        Singleton<GameManager>.Instance.SoulAbilityMgr.OnSkillPointChangeEvent += new Callback(this.OnSkillPointChange);
    }

    private void OnDestroy()
    {
        GameManager inst = Singleton<GameManager>.Instance;
        if (null != inst) {
            inst.SoulAbilityMgr.OnSkillPointChangeEvent -= new Callback(this.OnSkillPointChange);
        }
    }

    private void OnOpenStart(object param)
    {
        this.UpdateSkillPointInfo();
    }

    private void OnSkillPointChange()
    {
        // Skipped while closed, because OnOpenStart refreshes the text on the next open.
        if (!this._openClose.IsOpened) {
            return;
        }
        this.UpdateSkillPointInfo();
    }

    private void UpdateSkillPointInfo()
    {
        SoulAbilityMgr soulAbilityMgr = Singleton<GameManager>.Instance.SoulAbilityMgr;
        SoulAbilitySetting configById = Singleton<ConfigManager>.Instance.SoulAbilitySetting.GetConfigById(1);
        // The format arguments are the current skill points, then the price and the amount of one
        // purchase, both from soul ability setting 1.
        this.noticeLab.text = string.Format(LanUtil.GetLanStr(2451), soulAbilityMgr.SkillPoint, configById.RechargeSkillpointCost, configById.RechargeSkillpoint);
    }

    private void OnBuySkillPoint()
    {
        BuySkillPointResult buySkillPointResult = Singleton<GameManager>.Instance.SoulAbilityMgr.BuySkillPoint();
        // Only these two results give feedback here: exceeding the maximum shows a tip, and
        // lacking soul opens the recharge notice. Any other result does nothing in this method.
        if (BuySkillPointResult.ExceedMaxSkillPoint == buySkillPointResult) {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(2452), null);
        }
        else if (BuySkillPointResult.NoEnoughSoul == buySkillPointResult) {
            Singleton<AlertMgr>.Instance.NoticeRechargeSoul();
        }
    }

    private void OnCancelBuy()
    {
        this._openClose.Close(false);
    }
}
