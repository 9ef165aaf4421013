/*
 * Fills a ranking row from synced character data. SetCharacter looks up the character config and
 * returns at once if none exists. Otherwise it shows the row, sets the localized name coloured by
 * stage and the fight value, and passes the portrait to CharacterHeadIcon.UpdateHead as valid.
 */
using UnityEngine;

/// <summary>
/// 角色排行信息展示
/// </summary>
public class CharacterItemInfo : MonoBehaviour {

    /// <summary>
    /// 角色的名称
    /// </summary>
    public UILabel labName;
    /// <summary>
    /// 获取的战力
    /// </summary>
    public UILabel labFightCapacity;
    /// <summary>
    /// 角色头像相关信息
    /// </summary>
    public CharacterHeadIcon characterHead;

    // Use this for initialization
    void Start () {
        if(labName == null||labFightCapacity == null || characterHead == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("Widget not bind!");
            }
        }
    }
	
    public void SetCharacter(CharacterSyncInfo info)
    {
        ConfigManager configManager = Singleton<ConfigManager>.Instance;
        var charConfig = configManager.Character.GetConfigById(info.CharacterId);
        // A missing config leaves the row's active state and old content unchanged.
        if (charConfig == null)
        { return; }
        //show
        gameObject.SetActive(true);

        // show character name
        labName.text = LanUtil.GetLanStr(charConfig.Name);
        // head icon
        characterHead.UpdateHead(info.CharacterId, info.StageLevel, info.GrowthLevel, true);
        
        labFightCapacity.text = info.Fighting.ToString();

        // 设置阶级颜色
        Color stageColor = Singleton<ColorConfig>.Instance.GetStageColor(info.StageLevel);
        // The name colour follows the stage level passed to UpdateHead, so the label and the
        // portrait border both come from the same stage.
        labName.color = stageColor;

    }
}
