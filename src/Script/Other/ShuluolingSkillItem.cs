/*
 * A skill button that looks locked until ShuluolingMgr.CurStage reaches the configured stage.
 * While locked, the icon uses the desaturate material and the stage label is visible. Clicking
 * opens the simple skill tips panel with localized title and content from titleDesId and
 * contentDesId. Init must be called to refresh the locked state.
 */
using UnityEngine;

/// <summary>
/// 修炼技能
/// </summary>
public class ShuluolingSkillItem : MonoBehaviour {
    public UILabel labelStage;
    public UISprite skillImg;
    public UIEventTrigger btnSkill;
    public int titleDesId; 
    public int contentDesId; 
    public int stage;

    void Awake()
    {
        EventDelegate.Add(btnSkill.onClick, OnShowSkill1Des);
    }

    private void OnShowSkill1Des()
    {
        ShowSkilDes(LanUtil.GetLanStr(titleDesId), LanUtil.GetLanStr(contentDesId));
    }

    /// <summary>
    /// 初始化
    /// </summary>
    public void Init()
    {
        // Unlocked once CurStage is at least stage; for example, a stage of 3 unlocks at CurStage
        // 3.
        bool isActive = Singleton<GameManager>.Instance.ShuluolingMgr.CurStage >= stage;
        skillImg.CustomMaterial = isActive ? null : Singleton<UIManager>.Instance.DesaturateMaterial;
        int colorId = isActive ? 13 : 14;
        labelStage.color = Singleton<ColorConfig>.Instance.GetColor(colorId);
        labelStage.gameObject.SetActive(!isActive);
    }

    private void ShowSkilDes(string name, string des)
    {
        UIManager uiManager = Singleton<UIManager>.Instance;
        bool ret = uiManager.OpenPanel(PanelType.SimpleSkillTipsPanel, false, null, null);
        // The description is set only if the tips panel actually opened.
        if (ret)
        {
            SimpleSkillTipsPanel panel = uiManager.GetPanel(PanelType.SimpleSkillTipsPanel).GetComponent<SimpleSkillTipsPanel>();
            panel.SetSkillDes(name, des);
        }
    }

}
