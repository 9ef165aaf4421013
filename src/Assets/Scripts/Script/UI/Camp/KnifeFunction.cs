/*
 * Shows the current knife's stage icon, star row and fight power label, and refreshes them when
 * KnifeMgr raises its events. Awake subscribes to the attribute-change and knife-change events and
 * OnDestroy removes both handlers. Init must be called to draw the first state and to seed
 * _preFightAbility. When fight power rises, the label rolls from the old value up to the new one
 * and onFightAbilityChange runs; otherwise the label is set directly. Both handlers do nothing
 * while the object is inactive, so the display stays stale until Init or a later event.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class KnifeStar : MonoBehaviour
{
    public UISprite labelStage;
    public UISprite[] starList;
    public UILabel fightPowerLabel;
    public TextRoll fightPowerRoll;
    public UIGrid gridStar;

    public List<Color> stageColor;
    public float increaseSpeed = 1;
    public EventDelegate onFightAbilityChange = new EventDelegate();
    /// <summary>
    /// pre fight power
    /// </summary>
    private float _preFightAbility;

    #region UNITY CALLBACK

    private void Awake()
    {
        // Missing bindings are only logged, and only in debug builds; setup carries on.
        if(labelStage == null || fightPowerLabel == null || gridStar == null)
        {
            if(Global.DEBUG)
            {
                Debug.LogError("SoulPressStar component not bind!");
            }
        }
        KnifeMgr knifeMgr = GameManager.Instance.KnifeMgr;
        knifeMgr.AttributesChangedEvent += OnAttributesChanged;
        knifeMgr.OnKnifeChangeEvent += OnSoulPressChange;
    }

    private void OnDestroy()
    {
        var gm = GameManager.Instance;
        if(gm != null)
        {
            gm.KnifeMgr.AttributesChangedEvent -= OnAttributesChanged;
            gm.KnifeMgr.OnKnifeChangeEvent -= OnSoulPressChange;
        }
    }

    #endregion

    #region HANDLE MESSAGE
    /// <summary>
    /// 战斗力改变
    /// </summary>
    private void OnAttributesChanged()
    {
        if(!gameObject.activeInHierarchy)
            return;
        UpdateFightPowerRoll();
    }

    /// <summary>
    /// 刀改变
    /// </summary>
    /// <param name="type"></param>
    private void OnSoulPressChange(KnifeChangeType type)
    {
        if(!gameObject.activeInHierarchy)
            return;
        UpdateStar();
    }

    #endregion

    #region API

    public void Init()
    {
        UpdateStar();
        InitFightPower();
    }
    #endregion

    #region PRIVATE METHODS

    private void UpdateStar()
    {
        Material greyMaterial = UIManager.Instance.DesaturateMaterial;
        KnifeMgr knifeMgr = GameManager.Instance.KnifeMgr;
        int curStar = knifeMgr.CurStar;
        int maxStar = knifeMgr.CurStageMaxStar;

        int i = 0;
        // set star
        for(; i < maxStar; i++)
        {
            UISprite star = starList[i];
            // Star i is lit when i is below curStar. For example, curStar 3 and maxStar 5 light
            // stars 0–2 and grey stars 3–4. starList must hold at least maxStar entries.
            star.CustomMaterial = (i <= curStar - 1) ? null : greyMaterial;
            star.gameObject.SetActive(true);
        }
        // hide remain star
        for(; i < starList.Length; i++)
        {
            starList[i].gameObject.SetActive(false);
        }
        // set stage atlas
        labelStage.spriteName = string.Format("ui_stage_{0}", knifeMgr.CurStage);
        // reset grid
        gridStar.Reposition();
    }

    private void InitFightPower()
    {
        float fightPower = GetCurFightPower();
        // The builder is shared, so it is cleared before it is used.
        StringBuilder sb = Global.defaultStringBuilder;
        sb.Clear();
        // The value is rounded up for display, so 1234.2 shows as 1235.
        fightPowerLabel.text = sb.AppendFormat(LanUtil.GetLanStr(101329), Mathf.CeilToInt(fightPower)).ToString();

        _preFightAbility = fightPower;
    }

    private void UpdateFightPowerRoll()
    {
        float curFightPower = GetCurFightPower();
        // When power is equal or lower, the label is set at once, with no roll and no
        // onFightAbilityChange call.
        if(curFightPower <= _preFightAbility)
        {
            InitFightPower();
        }
        else
        {
            // The roll runs between the rounded-up values. For example, a change from 100.4 to
            // 150.1 rolls from 101 to 151.
            fightPowerRoll.UpdateAttibute(Mathf.CeilToInt(curFightPower), LanUtil.GetLanStr(101329), increaseSpeed, Mathf.CeilToInt(_preFightAbility));
            onFightAbilityChange.Execute();
        }
        // This value is stored after both branches, so the next comparison uses the current power.
        _preFightAbility = curFightPower;
    }

    private float GetCurFightPower()
    {
        CharacterAttributesMin attribute = GameManager.Instance.KnifeMgr.Attributes;
        return KnifeMgr.GetSoulPressFightPower(attribute);
    }
    #endregion
}
