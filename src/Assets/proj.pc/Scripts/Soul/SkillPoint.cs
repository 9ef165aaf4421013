/*
 * Drives a skill-point widget from the shared SoulAbilityMgr. UpdateSkillPoint picks which of
 * three labels to show and fills them. UpdateSkillPointTime only rewrites the countdown text on
 * whichever label the current count selects. The buy button checks eligibility before opening the
 * purchase panel. Awake wires the button only when every serialized reference is bound, and
 * UpdateSkillPointTime changes no visibility, so it relies on an earlier UpdateSkillPoint call.
 */
using UnityEngine;

// This component should put on every SkillPoint prefab
// Every SkillPoint should has UILabel component and Buy skillpoint button component
public class SkillPoint : MonoBehaviour
{
    public UILabel pointLabel;         // skill point display on SkillPoint prefab
    public UILabel refreshTimeLabel;   // the time of skill point resumption
    public UILabel refreshTimeLabelOnZero; //you have no skill point to give you !    的文本 在skillPoint已经 为 0 的时候显示
    public UIButton AddSkillPointBtn;  // button is used to buy skillpoint
    public OpenClosePanel buySkillPointPanel;  // panel open by button
    
    private void Awake()
    {
        // Any unbound reference stops Awake before the click handler is registered, so the button
        // then does nothing when pressed.
        if (pointLabel == null || refreshTimeLabel == null || refreshTimeLabelOnZero == null || AddSkillPointBtn == null || buySkillPointPanel == null)
        {
            if (Global.DEBUG)
                Debug.LogWarning("SkillPoint bind error");
            return;
        }
        EventDelegate.Add(AddSkillPointBtn.onClick, OnClickBuySkillPoint);
    }

    /// <summary>
    /// Full refresh. With points, the count is shown against the cap from config entry 1, and the
    /// countdown is hidden once the count reaches the cap. With zero points, only the zero-state
    /// label is shown, and it carries the countdown.
    /// </summary>
    public void UpdateSkillPoint()
    {
        SoulAbilityMgr soulMgr = GameManager.Instance.SoulAbilityMgr;
        float cd = soulMgr.RefreshSkillPointCD;
        if (soulMgr.SkillPoint > 0)
        {
            refreshTimeLabelOnZero.gameObject.SetActive(false);
            pointLabel.gameObject.SetActive(true);
            SoulAbilitySetting setting = ConfigManager.Instance.SoulAbilitySetting.GetConfigById(1);
            //技能点： 当前数量/设定上限
            pointLabel.text = string.Format(LanUtil.GetLanStr(2435), soulMgr.SkillPoint, setting.RecoverMaxSkillpoint);
            // Uses >= so that a count above the cap, e.g. 7 against 5, also hides the countdown.
            if (soulMgr.SkillPoint >= setting.RecoverMaxSkillpoint)
            {
                refreshTimeLabel.gameObject.SetActive(false);
            }
            else
            {
                refreshTimeLabel.gameObject.SetActive(true);
                //恢复间隔:时间
                refreshTimeLabel.text = string.Format(LanUtil.GetLanStr(2437), cd.TimeToString2());
            }
            
           
        }
        else
        {
            refreshTimeLabelOnZero.gameObject.SetActive(true);
            refreshTimeLabel.gameObject.SetActive(false);
            pointLabel.gameObject.SetActive(false);
            //你没有技能点，每XX点会为您提供1个技能点
            refreshTimeLabelOnZero.text = string.Format(LanUtil.GetLanStr(2436), cd.TimeToString2());
        }
       
    }

    /// <summary>
    /// Per-tick text update that touches no visibility; the count only decides which label's text
    /// is rewritten.
    /// </summary>
    public void UpdateSkillPointTime()
    {
        SoulAbilityMgr soulMgr = GameManager.Instance.SoulAbilityMgr;
        float cd = soulMgr.RefreshSkillPointCD;
        if (soulMgr.SkillPoint > 0)
            refreshTimeLabel.text = string.Format(LanUtil.GetLanStr(2437), cd.TimeToString2());
        else
            refreshTimeLabelOnZero.text = string.Format(LanUtil.GetLanStr(2436), cd.TimeToString2());

    }

    /// <summary>
    /// Asks the manager whether a purchase is allowed and maps each result to a response: the buy
    /// panel, a tip, or the recharge notice. Any other result value does nothing.
    /// </summary>
    private void OnClickBuySkillPoint()
    {
        BuySkillPointResult result = GameManager.Instance.SoulAbilityMgr.CanBuySkillPoint();
        if (result == BuySkillPointResult.Valid)
        {
            buySkillPointPanel.Open(false);
        }
        else if (result == BuySkillPointResult.ExceedMaxSkillPoint)
        {
            AlertMgr.Instance.OpenSimpleTips(LanUtil.GetLanStr(2452));
        }
        else if (result == BuySkillPointResult.NoEnoughSoul)
        {
            AlertMgr.Instance.NoticeRechargeSoul();
        }
    }
}
