/*
 * Refills the panel each time it starts opening. The open parameter is turned into a character id,
 * which picks the player's character for stage, growth, fight ability and final attributes, and
 * picks the config rows for the name and the current stage's skills. The open handler is hooked in
 * Awake and unhooked in OnDestroy.
 */
using UnityEngine;

/// <summary>
/// 武将详情(点已解锁武将的头像打开，参数为武将 id)：头像、名字、阶级、战力、属性和当前阶级的技能
/// </summary>
[RequireComponent(typeof(OpenClosePanel))]
public class CharacterDetailPanel : MonoBehaviour
{
    public CharacterHeadIcon headIcon;
    public UILabel labName;
    public UILabel labStage;
    public UILabel labFightAbility;
    public UILabel labHp;
    public UILabel labMp;
    public UILabel labAttack;
    public UILabel labDefense;
    public UILabel labStamina;
    public UILabel labCrit;
    public UILabel[] labSkillNames;

    private OpenClosePanel _openClosePanel;

    private void Awake()
    {
        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnPanelStartOpen;
    }

    private void OnDestroy()
    {
        if (_openClosePanel != null)
        {
            _openClosePanel.OnOpenStartEvent -= OnPanelStartOpen;
        }
    }

    private void OnPanelStartOpen(object param)
    {
        // Convert.ToInt32 accepts a boxed number or numeric string, and turns a null parameter
        // into 0.
        int charId = System.Convert.ToInt32(param);
        Character character = Singleton<GameManager>.Instance.MainPlayer.GetCharacterById(charId);
        ConfigManager configMgr = Singleton<ConfigManager>.Instance;

        headIcon.UpdateHead(charId, character.Stage, character.GrowthLevel, true);
        labName.text = LanUtil.GetLanStr(configMgr.Character.GetConfigById(charId).Name);
        labStage.text = string.Format(LanUtil.GetLanStr(2404), character.Stage);
        // Values are rounded up, so 1234.2 shows as 1235; crit is passed through unrounded.
        labFightAbility.text = string.Format(LanUtil.GetLanStr(1032), Mathf.CeilToInt(character.FightAbility));

        CharacterAttributes attributes = character.FinalAttributes;
        labHp.text = string.Format(LanUtil.GetLanStr(256), Mathf.CeilToInt(attributes.hp));
        labMp.text = string.Format(LanUtil.GetLanStr(258), Mathf.CeilToInt(attributes.mp));
        labAttack.text = string.Format(LanUtil.GetLanStr(250), Mathf.CeilToInt(attributes.atk));
        labDefense.text = string.Format(LanUtil.GetLanStr(252), Mathf.CeilToInt(attributes.def));
        labStamina.text = string.Format(LanUtil.GetLanStr(260), Mathf.CeilToInt(attributes.sta));
        labCrit.text = string.Format(LanUtil.GetLanStr(254), attributes.crit);

        // 技能名字，没有的为“未开启”
        int configId = CharacterRankupConfig.GetConfigId(charId, character.Stage);
        int[] skills = configMgr.CharacterStage.GetConfigById(configId).SkillList;
        for (int i = 0; i < labSkillNames.Length; i++)
        {
            // Example: with 2 skills and 4 labels, labels 0 and 1 show skill names and labels 2
            // and 3 show string 2405; skills beyond the label count are not shown.
            int nameId = i < skills.Length ? configMgr.Skill.GetConfigById(skills[i]).Name : 2405;
            labSkillNames[i].text = LanUtil.GetLanStr(nameId);
        }
    }
}
