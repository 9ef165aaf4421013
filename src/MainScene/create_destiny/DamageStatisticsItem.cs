/*
 * Shows one row of a damage statistics list. Each SetCharacterInfo overload fills the row for
 * either a character or a soul-press entry, starts the number rolls, and resets the slider and
 * progress so Update can animate the bar. Update advances progress by progressSpeed per second and
 * moves the slider only while progress is below the entry's share of the group damage. The injury
 * label is shown once progress reaches 1.
 */
using UnityEngine;

public class DamageStatisticsItem : MonoBehaviour
{
    public CharacterHeadIcon head;
    public UILabel labelName;
    public UISlider damageSlider;
    public TextRoll labelDamage;
    public TextRoll labelDamagePercent;
    public UILabel labelInjured;
    public UISprite soulPressImg;
    public UILabel labelSoulPressDisable;

    private float _damagePct;
    private float _progress;
    public float progressSpeed = 1;
    /// <summary>
    /// When false, Update does nothing. The soul-press overload clears it for rows that hide the
    /// damage numbers.
    /// </summary>
    private bool _hasDamage = true;
  
    /// <summary>
    /// Only logs missing bindings in debug builds, and carries on either way.
    /// </summary>
    private void Awake()
    {
        if (labelName == null ||
            damageSlider == null ||
            labelDamage == null ||
            labelDamagePercent == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("DamageRankItem component not bind!");
            }
        }
    }

    /// <summary>
    /// Unknown character ids leave the row untouched. The share is damage divided by group damage,
    /// or 0 when the group total is 0; for example, 300 of 1200 gives 0.25. Dead characters get a
    /// time-formatted injury description and head color 0 on a win or 30 on a loss; living ones use
    /// color 0.
    /// </summary>
    public void SetCharacterInfo(DamageStatisticsPanel.DamageInfo damageInfo,float groupDamage,bool isWin)
    {
        var characterConfig = Singleton<ConfigManager>.Instance.Character;
        var configCharacter = characterConfig.GetConfigById(damageInfo.charId);
        if (configCharacter == null)
        {
            return;
        }

        // Head icon
        head.UpdateHead(damageInfo.charId, damageInfo.charStage, damageInfo.charGrowthLevel, true);

        // Name
        string name = LanUtil.GetLanStr(configCharacter.Name);
        labelName.text = string.Format(LanUtil.GetLanStr(2450), name, damageInfo.charLevel);

        // Damage percent
        var pct = groupDamage != 0f ? (damageInfo.damage / groupDamage) : 0;
        labelDamagePercent.UpdateAttibute(pct, LanUtil.GetLanStr(2543), progressSpeed);

        // Damage
        labelDamage.UpdateAttibute(damageInfo.damage, LanUtil.GetLanStr(2542), progressSpeed);

        damageSlider.value = 0;

        _damagePct = groupDamage != 0f ? (damageInfo.damage / groupDamage) : 0;
        _progress = 0;

        ColorConfig colorConfig = Singleton<ColorConfig>.Instance;
        var description = string.Empty;
        // If it is dead.
        if (!damageInfo.isLive)
        {
            string time = StringBuilderExtension.TimeToString6(damageInfo.liveTime);
            description = string.Format(LanUtil.GetLanStr(damageInfo.injuryDescription), time);

            int colorId = isWin? 0 : 30;
            Color c = colorConfig.GetColor((int)colorId);
            head.SetHeadColor(c);
        }
        else
        {
            description = LanUtil.GetLanStr(damageInfo.injuryDescription);
            Color c = colorConfig.GetColor(0);
            head.SetHeadColor(c);
        }
        labelInjured.text = description;
        // Hidden here and revealed by Update when progress reaches 1.
        labelInjured.gameObject.SetActive(false);
        _hasDamage = true;
    }

    /// <summary>
    /// Three cases hide the damage numbers and show the grey-out label with a reason text in color
    /// 14: the skill is disabled for the stage, the state is equal with zero damage, or the state
    /// is devour. Any other enabled case shows the numbers. The name color is 13 for the suppress
    /// state and 30 otherwise.
    /// </summary>
    public void SetCharacterInfo(DamageStatisticsPanel.SoulPressDamageInfo damageInfo, float groupDamage)
    {
        int colorId = 0;
        bool enableEntry = false;
        bool enableSkill = SoulPressMgr.EnableSkill(damageInfo.soulPressStage);
        string desEntry = string.Empty;
        if (!enableSkill)
        {
            labelName.text = string.Format(LanUtil.GetLanStr(101044), LanUtil.GetLanStr(101045), damageInfo.soulPressStage);
            colorId = 30;
            soulPressImg.CustomMaterial = Singleton<UIManager>.Instance.DesaturateMaterial;
            labelSoulPressDisable.gameObject.SetActive(true);
            desEntry = LanUtil.GetLanStr(101046);
        }
        else
        {
            labelName.text = string.Format(LanUtil.GetLanStr(101044), GetSoulPressState(damageInfo.state), damageInfo.soulPressStage);
            colorId = (damageInfo.state == DamageStatisticsPanel.SoulPressDamageInfo.SoulPressState.Suppress) ? 13 : 30;
            soulPressImg.CustomMaterial = null;

            if (damageInfo.state == DamageStatisticsPanel.SoulPressDamageInfo.SoulPressState.Equally &&
                damageInfo.damage == 0)
            {
                labelSoulPressDisable.gameObject.SetActive(true);
                desEntry = LanUtil.GetLanStr(101047);
            }
            else if (damageInfo.state == DamageStatisticsPanel.SoulPressDamageInfo.SoulPressState.Devour)
            {
                labelSoulPressDisable.gameObject.SetActive(true);
                desEntry = LanUtil.GetLanStr(101048);
            }
            else
            {
                labelSoulPressDisable.gameObject.SetActive(false);
                enableEntry = true;
            }
        }

        ColorConfig colorConfig = Singleton<ColorConfig>.Instance;
        if (!enableEntry)
        {
            labelSoulPressDisable.text = desEntry;
            labelSoulPressDisable.color = colorConfig.GetColor(14);
        }

        labelName.color = Singleton<ColorConfig>.Instance.GetColor(colorId);
        labelDamagePercent.gameObject.SetActive(enableEntry);
        labelDamage.gameObject.SetActive(enableEntry);
        if (enableEntry)
        {
            // Damage percent
            var pct = groupDamage != 0f ? (damageInfo.damage / groupDamage) : 0;
            labelDamagePercent.UpdateAttibute(pct, LanUtil.GetLanStr(2543), progressSpeed);

            // Damage
            labelDamage.UpdateAttibute(damageInfo.damage, LanUtil.GetLanStr(2542), progressSpeed);
        }

        damageSlider.value = 0;
        _damagePct = groupDamage != 0f ? (damageInfo.damage / groupDamage) : 0;
        _progress = 0;
        _hasDamage = enableEntry;
    }


    /// <summary>
    /// Any state other than equal or suppress gets the third text.
    /// </summary>
    private static string GetSoulPressState(DamageStatisticsPanel.SoulPressDamageInfo.SoulPressState state )
    {
        var strState = string.Empty;
        if (state == DamageStatisticsPanel.SoulPressDamageInfo.SoulPressState.Equally)
        {
            strState = LanUtil.GetLanStr(101049);
        }
        else if (state == DamageStatisticsPanel.SoulPressDamageInfo.SoulPressState.Suppress)
        {
            strState = LanUtil.GetLanStr(101050);
        }
        else
        {
            strState = LanUtil.GetLanStr(101051);
        }
        return strState;
    }

    /// <summary>
    /// Example with progressSpeed 1 and a share of 0.4: the slider grows for about 0.4 seconds,
    /// then holds its last value below 0.4. Progress keeps running until it reaches 1 about a
    /// second in, when the injury label is shown and updates stop.
    /// </summary>
    private void Update()
    {
        if( _progress >= 1.0f || !_hasDamage )
            return;

        float delta = Time.deltaTime * progressSpeed;
        _progress += delta;

        if( _progress < _damagePct)
        {
            damageSlider.value = _progress;
        }

        if( _progress >= 1f && labelInjured != null )
        {
            labelInjured.gameObject.SetActive( true );
        }
    }

}
