/*
 * Shows the selected assist skills' icons and opens the assist skill panel on a button click.
 * Awake wires the button and subscribes UpdateAssistSkill to the selection-changed event, which
 * redraws the sprites; OnDestroy removes that handler.
 */
using UnityEngine;
using System.Collections.Generic;
public class AssistSkillChange : MonoBehaviour
{
    //support skill change.
    public UIButton changeAssistSkillBtn;
    public List<UISprite> skillImgList;

    public void Awake()
    {
        if (changeAssistSkillBtn == null ||
          skillImgList == null || skillImgList.Count == 0)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("AssistSkillChange bind error");
            }

            // Returning here leaves both the click and the event unwired; removing the handler in
            // OnDestroy then does nothing.
            return;
        }

        EventDelegate.Add(changeAssistSkillBtn.onClick, ShowAssistSkill);

        GameManager gameMgr = Singleton<GameManager>.Instance;
        gameMgr.Assist.SelectedAssistSkillChangedEvent += UpdateAssistSkill;
    }

    void OnDestroy()
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        if (gameMgr != null)
        {
            gameMgr.Assist.SelectedAssistSkillChangedEvent -= UpdateAssistSkill;
        }
    }

    private void ShowAssistSkill()
    {
        Singleton<UIManager>.Instance.OpenPanel(PanelType.AssistSkillPanel, false, null, null);
    }

    public void UpdateAssistSkill()
    {
        List<int> selectedSkillIds = Singleton<GameManager>.Instance.Assist.SelectedIds;
        int i = 0;
        int count = selectedSkillIds.Count;
        UISprite uiSkillImg;
        // Selected id i is drawn in sprite slot i. When no resource is found for an id, that slot
        // keeps its previous atlas and sprite.
        for (; i < count; ++i)
        {
            uiSkillImg = skillImgList[i];
            //assist skill image atlas name.
            int skillId = selectedSkillIds[i];
            ResourceConfig iconAtlasConfig = null;
            var skillResource = ResourceConfig.GetResource(ResourceConfig.ResourceType.AssistSkill, skillId, out iconAtlasConfig);
            if (skillResource != null)
            {
                uiSkillImg.atlas = iconAtlasConfig.IconAtlas;
                uiSkillImg.spriteName = skillResource.iconSprite;
            }
        }
        count = skillImgList.Count;
        // Slots after the last selected id are blanked, so 3 slots with 1 selection leave slots 1
        // and 2 empty.
        for (; i < count; ++i)
        {
            uiSkillImg = skillImgList[i];
            uiSkillImg.spriteName = string.Empty;
        }
    }

 
}
