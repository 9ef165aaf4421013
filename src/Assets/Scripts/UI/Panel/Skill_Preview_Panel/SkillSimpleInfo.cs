/*
 * Lists one skill's name and description and opens the skill preview for it. UpdateSkillInfo
 * stores the skill and character ids. The preview button builds a CharacterPreviewInfo holding
 * only that one skill, with the stage looked up in the skill config. It opens the preview panel
 * with it and then raises PreviewSkillEvent.
 */
using UnityEngine;

public class SkillSimpleInfo : MonoBehaviour
{
    public UILabel skillName;

    public UILabel skillInfo;

    public UIButton previewSkillBtn;

    private int _skillId;

    private int _curCharId;

    public event Callback PreviewSkillEvent;

    private void Awake()
    {
        if (null == this.skillName || null == this.skillInfo || null == this.previewSkillBtn) {
            if (Global.DEBUG) {
                Debug.LogWarning("skill simple info bind error");
            }
            return;
        }
        EventDelegate.Add(this.previewSkillBtn.onClick, new EventDelegate.Callback(this.PreviewSkill));
    }

    public void UpdateSkillInfo(SkillDescription info, int charId)
    {
        this.skillName.text = LanUtil.GetLanStr(info.name);
        this.skillInfo.text = LanUtil.GetLanStr(info.desc);
        this._skillId = info.skillId;
        this._curCharId = charId;
    }

    private void PreviewSkill()
    {
        CharacterPreviewInfo param = new CharacterPreviewInfo {
            charId = this._curCharId,
            stage = Singleton<ConfigManager>.Instance.Skill.GetStage(this._skillId),
            skillId = new int[]
            {
                this._skillId
            }
        };
        Singleton<UIManager>.Instance.OpenPanel(PanelType.SkillPreviewPanel, false, param, null);
        if (null != this.PreviewSkillEvent) {
            this.PreviewSkillEvent();
        }
    }
}
