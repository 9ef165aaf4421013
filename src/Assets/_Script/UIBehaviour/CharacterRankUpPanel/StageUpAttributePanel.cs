/*
 * Fills a before/after comparison of a character's stage or growth label and seven attributes, for
 * either a stage-up or an exceed-growth change. UpdateStageUpAttributes takes the before
 * attributes from the caller and reads the after values from the character's FinalAttributes. It
 * derives the before labels by stepping back one stage or one growth level. It stores the
 * character id and change type, which ShowSkill later uses to decide whether to open the skill
 * preview panel before closing this panel. _openClose is set only when Awake passes its binding
 * check, and ShowSkill needs it.
 */
using UnityEngine;
using System.Text;

[RequireComponent(typeof(OpenClosePanel))]
public class StageUpAttributePanel : MonoBehaviour
{
    public UILabel labPreStage;
    public UILabel labCurStage;

    public UILabel labPreHp;
    public UILabel labCurHp;

    public UILabel labPreMp;
    public UILabel labCurMp;

    public UILabel labPreAttack;
    public UILabel labCurAttack;

    public UILabel labPreDefense;
    public UILabel labCurDefense;

    public UILabel labPreStamina;
    public UILabel labCurStamina;

    public UILabel labPreCrit;
    public UILabel labCurCrit;

    public UILabel labPreGrowth;
    public UILabel labCurGrowth;

    private OpenClosePanel _openClose;

    private int _curCharId;
    private CharacterChangedType _curChangeType;

    /// <summary>
    /// A missing label stops setup and leaves _openClose null.
    /// </summary>
    private void Awake()
    {
        if (labPreStage == null || labPreHp == null || labPreAttack == null
           || labPreDefense == null || labPreStamina == null || labPreCrit == null || labPreGrowth == null
           || labCurStage == null || labCurHp == null || labCurAttack == null
           || labCurDefense == null || labCurStamina == null || labCurCrit == null || labCurGrowth == null)
        {
            if (Global.DEBUG)
                Debug.LogWarning("StageUpAttributePanel bind error");
            return;
        }
        _openClose = GetComponent<OpenClosePanel>();
    }
    /// <summary>
    /// preAttributes 为武将升阶前的属性，curAttributes 为当前武将属性
    /// </summary>
    public void UpdateStageUpAttributes(int charId, CharacterChangedType type, CharacterAttributes preAttributes)
    {
        _curCharId = charId;
        _curChangeType = type;

        MainPlayer mainPlayer = Singleton<GameManager>.Instance.MainPlayer;
        Character curCharacter = mainPlayer.GetCharacterById(charId);
        // The after values are the character's current FinalAttributes, so this must be called
        // once the change has been applied.
        CharacterAttributes curAttributes = curCharacter.FinalAttributes;

        StringBuilder sb = Global.defaultStringBuilder;
        // For a stage-up the labels show stage - 1 and stage, for example 4 and 5 after reaching
        // stage 5. For exceed growth they show the names of growth levels GrowthLevel - 1 and
        // GrowthLevel. Any other change type leaves both labels unchanged.
        if (_curChangeType == CharacterChangedType.StageUp)
        {
            //{0}阶
            sb.Clear();
            labPreStage.text = sb.AppendFormat(LanUtil.GetLanStr(2404), curCharacter.Stage - 1).ToString();
            sb.Clear();
            labCurStage.text = sb.AppendFormat(LanUtil.GetLanStr(2404), curCharacter.Stage).ToString();
        }
        else if (_curChangeType == CharacterChangedType.ExceedGrowth)
        {
            ConfigManager configMgr = Singleton<ConfigManager>.Instance;
            ExceedGrowthConfig preConfig = configMgr.ExceedGrowthConfig.GetConfigById(curCharacter.GrowthLevel - 1);
            labPreStage.text = LanUtil.GetLanStr(preConfig.GrowthLevelName);

            ExceedGrowthConfig curConfig = configMgr.ExceedGrowthConfig.GetConfigById(curCharacter.GrowthLevel);
            labCurStage.text = LanUtil.GetLanStr(curConfig.GrowthLevelName);
        }

        //{0} 生命
        sb.Clear();
        // Hp, mp, attack, defense and stamina are rounded up with CeilToInt, so 120.2 shows as
        // 121.
        labPreHp.text = sb.AppendFormat(LanUtil.GetLanStr(256), Mathf.CeilToInt(preAttributes.hp)).ToString();
        sb.Clear();
        labCurHp.text = sb.AppendFormat(LanUtil.GetLanStr(256), Mathf.CeilToInt(curAttributes.hp)).ToString();

        //{0} 内道
        sb.Clear();
        labPreMp.text = sb.AppendFormat(LanUtil.GetLanStr(258), Mathf.CeilToInt(preAttributes.mp)).ToString();
        sb.Clear();
        labCurMp.text = sb.AppendFormat(LanUtil.GetLanStr(258), Mathf.CeilToInt(curAttributes.mp)).ToString();

        //{0} 攻击
        sb.Clear();
        labPreAttack.text = sb.AppendFormat(LanUtil.GetLanStr(250), Mathf.CeilToInt(preAttributes.atk)).ToString();
        sb.Clear();
        labCurAttack.text = sb.AppendFormat(LanUtil.GetLanStr(250), Mathf.CeilToInt(curAttributes.atk)).ToString();

        //{0} 防御
        sb.Clear();
        labPreDefense.text = sb.AppendFormat(LanUtil.GetLanStr(252), Mathf.CeilToInt(preAttributes.def)).ToString();
        sb.Clear();
        labCurDefense.text = sb.AppendFormat(LanUtil.GetLanStr(252), Mathf.CeilToInt(curAttributes.def)).ToString();

        //{0} 腕力
        sb.Clear();
        labPreStamina.text = sb.AppendFormat(LanUtil.GetLanStr(260), Mathf.CeilToInt(preAttributes.sta)).ToString();
        sb.Clear();
        labCurStamina.text = sb.AppendFormat(LanUtil.GetLanStr(260), Mathf.CeilToInt(curAttributes.sta)).ToString();

        //{0} 暴击
        sb.Clear();
        // Crit is passed unrounded, so its format string alone decides how it is shown.
        labPreCrit.text = sb.AppendFormat(LanUtil.GetLanStr(254), preAttributes.crit).ToString();
        sb.Clear();
        labCurCrit.text = sb.AppendFormat(LanUtil.GetLanStr(254), curAttributes.crit).ToString();

        if (_curChangeType == CharacterChangedType.StageUp)
        {
            //{0}% 成长率
            sb.Clear();
            // Only the stage steps back here while the growth level stays fixed, so the pair shows
            // what the stage-up alone changed.
            labPreGrowth.text = sb.AppendFormat(LanUtil.GetLanStr(2441), 
                Character.GetGrowthRatio(curCharacter.Stage - 1, curCharacter.GrowthLevel)).ToString();
            sb.Clear();
            labCurGrowth.text = sb.AppendFormat(LanUtil.GetLanStr(2441),
                Character.GetGrowthRatio(curCharacter.Stage, curCharacter.GrowthLevel)).ToString();
        }
        else if (_curChangeType == CharacterChangedType.ExceedGrowth)
        {
            //{0}% 成长率
            sb.Clear();
            // The mirror case: the stage stays fixed and the growth level is one lower.
            labPreGrowth.text = sb.AppendFormat(LanUtil.GetLanStr(2441),
                Character.GetGrowthRatio(curCharacter.Stage, curCharacter.GrowthLevel - 1)).ToString();
            sb.Clear();
            labCurGrowth.text = sb.AppendFormat(LanUtil.GetLanStr(2441),
                Character.GetGrowthRatio(curCharacter.Stage, curCharacter.GrowthLevel)).ToString();
        }
    }

    public void ShowSkill()
    {
        // Exceed-growth and any other change type have no skill preview, so the panel just closes.
        if (_curChangeType != CharacterChangedType.StageUp)
        {   
            _openClose.ClosePanel();
            return;
        }
        MainPlayer mainPlayer = Singleton<GameManager>.Instance.MainPlayer;
        Character curCharacter = mainPlayer.GetCharacterById(_curCharId);

        int configId = CharacterRankupConfig.GetConfigId(_curCharId, curCharacter.Stage);
        CharacterRankupConfig rankupConfig = Singleton<ConfigManager>.Instance.CharacterStage.GetConfigById(configId);
        // A first PreviewSkill entry of 0 means there is nothing to preview, so the array must
        // hold at least one entry. Otherwise the whole array goes to the preview panel, and this
        // panel closes in both cases.
        if (rankupConfig.PreviewSkill[0] == 0)
        {
            _openClose.ClosePanel();
        }
        else
        {
            //显示预览技能界面
            CharacterPreviewInfo preview = new CharacterPreviewInfo
            {
                charId = _curCharId, stage = curCharacter.Stage, skillId = rankupConfig.PreviewSkill,
            };
            Singleton<UIManager>.Instance.OpenPanel(PanelType.SkillPreviewPanel, false, preview);
            _openClose.ClosePanel();
        }
    }
}
