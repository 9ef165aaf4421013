/*
 * Shows one stage entry in the rank-up list: stage label, head icon, background color, growth
 * ratio text, and one skill icon per button that has a skill, with the icon sprite chosen by
 * whether the skill can be previewed. UpdateStageInfo stores the character id and stage and
 * decides whether this entry allows previews at all, which holds for stages up to one above the
 * current stage. Clicking a skill button looks the skill up again from the stored id and stage and
 * opens the skill preview panel with it. The selection box marks the current stage, and the notice
 * arrow marks it only when a next stage exists.
 */
using UnityEngine;
using System.Text;

public class StageItemInfo : MonoBehaviour
{
    /// <summary>
    /// Entries above this stage always get the cannot-preview sprite, whatever the skill config
    /// says.
    /// </summary>
    public const int MAX_BREACH_STAGE = 16;

    //人物阶级
    public UILabel labStage; 
    //人物成长率
    public UILabel labGrowth; 
    //预览按钮，3个
    public UIButton[] btnSkillIcons;
    //背景图片，根据星级显示不同颜色
    public UISprite imgBackground;
    //人物头像
    public CharacterHeadIcon characterHead;
    //选中的指示框
    public UISprite selectedBox;
    //提示箭头
    public GameObject arrowNoticeObj;

    //人物预览类型
    public enum PreviewType
    {
        /// <summary>
        /// The enum value is passed as the sub-id to IconConfig.GetIconId, so these numbers select
        /// the skill icon sprites.
        /// </summary>
        CanPreview = 1,
        CanNotPreview = 2,
    }
    
    private int _charId;
    private int _stage;
    /// <summary>
    /// True for stages up to curStage + 1; PreviewSkill ignores clicks when it is false.
    /// </summary>
    private bool _isStageSkillShow;
    
    private void Awake()
    {
        // Every skill button shares one handler; PreviewSkill tells the buttons apart through
        // UIButton.current.
        int i = 0, count = btnSkillIcons.Length;
        while (i < count)
        {
            EventDelegate.Add(btnSkillIcons[i].onClick, PreviewSkill);
            ++i;
        }
    }

    public void UpdateStageInfo(int charId, int stage, int curStage, bool isMaxStage, int growthLevel)
    {
        _charId = charId;
        _stage = stage;
        // Example: with the current stage at 2, entries 0-3 allow preview and entry 4 does not.
        _isStageSkillShow = curStage + 1 >= stage;

        ConfigManager configMgr = Singleton<ConfigManager>.Instance;
        //阶级
        labStage.text = string.Format(LanUtil.GetLanStr(2404), stage);
        //人物头像
        characterHead.UpdateHead(charId, stage, growthLevel, true);
        //背景颜色
        imgBackground.color = Singleton<ColorConfig>.Instance.GetStageColor(stage);
        //成长率
        StringBuilder sb = Global.defaultStringBuilder;
        // The builder is shared through Global and also written by other panels, so it is cleared
        // before each use.
        sb.Clear();
        float growthRatio = Character.GetGrowthRatio(stage, growthLevel);
        sb.AppendFormat(LanUtil.GetLanStr(16), growthRatio);
        labGrowth.text = sb.ToString();

        int configId = CharacterRankupConfig.GetConfigId(charId, stage);
        CharacterRankupConfig rankupConfig = configMgr.CharacterStage.GetConfigById(configId);

        //技能预览，技能不足3个显示空技能预览
        int[] skillIds = rankupConfig.SkillList;
        int skillIdsCount = skillIds.Length, iconCount = btnSkillIcons.Length;

        // Skills beyond the number of buttons only raise a debug warning and get no icon.
        if (iconCount < skillIdsCount)
        {
            if (Global.DEBUG)
                Debug.LogWarning("Skill item count is less than skill count!");
        }

        SkillConfigs skillConfigs = configMgr.Skill;
        for (int i = 0; i < iconCount; ++i)
        {
            UIButton icon = btnSkillIcons[i];
            // Buttons past the skill list, or whose skill has no config, are hidden.
            SkillConfig skillConfig = i < skillIdsCount ? skillConfigs.GetConfigById(rankupConfig.SkillList[i]) : null;
            if (skillConfig != null)
            {
                icon.gameObject.SetActive(true);
                // A skill is previewable only if its config flag equals 1 and this entry allows
                // preview.
                PreviewType type = skillConfig.CanPreview == 1 && _isStageSkillShow ? PreviewType.CanPreview : PreviewType.CanNotPreview;
                if (stage > MAX_BREACH_STAGE)
                {
                    type = PreviewType.CanNotPreview; 
                }
                int iconSysId = Singleton<ConfigManager>.Instance.IconConfig.GetIconId(IconSystemId.Skill, (int)type);
                ResourceConfig resConfig = null;
                ResourceConfig.Resource res = ResourceConfig.GetResource(ResourceConfig.ResourceType.Icon, iconSysId, out resConfig);
                // If no icon resource is found, the button keeps its previous sprite, which on a
                // reused entry may come from another character.
                if (res != null)
                {
                    icon.normalSprite = res.iconSprite;
                }
            }
            else
            {
                icon.gameObject.SetActive(false);
            }
        }

        //选中状态
        selectedBox.gameObject.SetActive(stage == curStage);

        //提示箭头
        arrowNoticeObj.SetActive(stage == curStage && !isMaxStage);
    }

    private void PreviewSkill()
    {
        if (!_isStageSkillShow)
        {
            return;
        }

        UIButton selectBtn = UIButton.current;
        int i = 0, count = btnSkillIcons.Length;
        while(i < count)
        {
            // The clicked button's index picks the skill at the same index in the stage's skill
            // list, matching the layout from UpdateStageInfo.
            if (selectBtn == btnSkillIcons[i])
            {
                ConfigManager configMgr = Singleton<ConfigManager>.Instance;
                int configId = CharacterRankupConfig.GetConfigId(_charId, _stage);
                CharacterRankupConfig rankupConfig = configMgr.CharacterStage.GetConfigById(configId);
                SkillConfig skillConfig = configMgr.Skill.GetConfigById(rankupConfig.SkillList[i]);
                // Only that single skill id is handed to the preview panel.
                CharacterPreviewInfo preview = new CharacterPreviewInfo
                {
                    charId = _charId, stage = _stage, skillId = new int[] { skillConfig.SkillId },
                };
                Singleton<UIManager>.Instance.OpenPanel(PanelType.SkillPreviewPanel, false, preview);
                break;
            }
            ++i;
        }
    }
}
