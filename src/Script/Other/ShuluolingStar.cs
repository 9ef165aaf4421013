/*
 * Shows the current stage label, a row of star sprites and a fight power value from ShuluolingMgr.
 * Init draws the stars and writes the fight power directly. After that, manager events update
 * them, but only while the object is active in the hierarchy. A fight power increase is animated
 * by TextRoll from the previous value and raises onFightAbilityChange; no change or a decrease is
 * written at once. _preFightAbility keeps the last shown value between events.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 修炼属性星级
/// </summary>
public class ShuluolingStar : MonoBehaviour
{
    public UILabel labelStage;
    public UISprite[] starList;
    public UILabel fightPowerLabel;
    public TextRoll fightPowerRoll;
    public UIGrid gridStar;
    /// <summary>
    /// One colour per group of three stages, indexed by (CurStage - 1) / 3.
    /// </summary>
    public List<Color> stageColor;

    public float increaseSpeed = 1.0f; //增长速度，默认 1.0, 数字越大，增长速度越快
    //战斗力变化后的事件
    public EventDelegate onFightAbilityChange = new EventDelegate();

    /// <summary>
    /// The last fight power shown, used as the starting value for the roll animation.
    /// </summary>
    private float _preFightAbility;

    #region MonoBehaviour
    void Awake()
    {
        if (labelStage == null || fightPowerLabel == null || gridStar == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("SoulPressStar component not bind!");
            }
        }

        var shurolingMgr = Singleton<GameManager>.Instance.ShuluolingMgr;
        shurolingMgr.AttributesChangedEvent += OnAttributesChanged;
        shurolingMgr.OnShuluolingChangeEvent += OnSoulPressChange;
    }

    void OnDestroy()
    {
        GameManager gameManager = Singleton<GameManager>.Instance;
        if (gameManager != null)
        {
            gameManager.ShuluolingMgr.AttributesChangedEvent -= OnAttributesChanged;
            gameManager.ShuluolingMgr.OnShuluolingChangeEvent -= OnSoulPressChange;
        }
    }
    #endregion


    #region Event
    //属性变化
    private void OnAttributesChanged()
    {
        // Events are ignored while inactive; ShuluolingPanel calls Init again when it opens.
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
        UpdateFightPowerRoll();
    }
    //修炼等级变化
    private void OnSoulPressChange(ShuluolingChangeType type)
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        UpdateStar();
    }
    #endregion

    #region public
    /// <summary>
    /// 初始化
    /// </summary>
    public void Init()
    {
        UpdateStar();
        InitFightPower();
    }

    #endregion

    #region private
    /// <summary>
    /// 更新星级
    /// </summary>
    private void UpdateStar()
    {
        Material desaturateMaterial = Singleton<UIManager>.Instance.DesaturateMaterial;
        ShuluolingMgr shuluolingMgr = Singleton<GameManager>.Instance.ShuluolingMgr;
        int curStar = shuluolingMgr.CurStar;
        int maxStar = shuluolingMgr.CurStageMaxStar;
        
        int i = 0;
        // Shows CurStageMaxStar sprites and greys out every one past CurStar. With CurStar 2 and a
        // max of 5, indices 0 and 1 are normal, 2 to 4 are grey and the rest are hidden. starList
        // needs at least maxStar entries.
        for (; i < maxStar; ++i)
        {
            UISprite star = starList[i];
            star.CustomMaterial = i <= curStar - 1 ? null : desaturateMaterial;
            star.gameObject.SetActive(true);
        }

        for (; i < starList.Length; ++i)
        {
            starList[i].gameObject.SetActive(false);
        }
        labelStage.text = string.Format(LanUtil.GetLanStr(2404), shuluolingMgr.CurStage);
        int colorIndex = (shuluolingMgr.CurStage - 1) / 3;
        // Stages 1 to 3 use index 0, stages 4 to 6 use index 1, and so on. Green is used when the
        // list runs short.
        Color stageColor = colorIndex < this.stageColor.Count ? this.stageColor[colorIndex] : Color.green;
        labelStage.color = stageColor;
        
        gridStar.Reposition();
    }

    private void InitFightPower()
    {
        float curFightPower = GetCurFightPower();

        System.Text.StringBuilder stringBuilder = Global.defaultStringBuilder;
        stringBuilder.Clear();
        fightPowerLabel.text = stringBuilder.AppendFormat(LanUtil.GetLanStr(101761), Mathf.CeilToInt(curFightPower)).ToString();
        _preFightAbility = curFightPower;
    }

    private void UpdateFightPowerRoll()
    {
        float curFightPower = GetCurFightPower();
        // When fight power is equal or lower, the text is set directly with no animation and no
        // event.
        if (curFightPower <= _preFightAbility)
        {
            InitFightPower();
        }
        else
        {
            fightPowerRoll.UpdateAttibute(Mathf.CeilToInt(curFightPower), LanUtil.GetLanStr(101761), increaseSpeed, Mathf.CeilToInt(_preFightAbility));
            onFightAbilityChange.Execute();
        }

        _preFightAbility = curFightPower; 
    }


    private float GetCurFightPower()
    {
        CharacterAttributesMin attribute = Singleton<GameManager>.Instance.ShuluolingMgr.Attributes;
        // Fight power is derived from the current attribute set by the manager's static helper.
        return ShuluolingMgr.GetSoulPressFightPower(attribute);
    }

    #endregion
}
