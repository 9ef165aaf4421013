/*
 * Fills an overhead title: SetPlayerInfo shows the character's localized name tinted by stage, or
 * hides the name when no character is given. It attaches the follower to the target with an offset
 * and spreads widget depths so that titles stack by depth. ReleaseFollowTarget detaches it.
 */
using UnityEngine;

/// <summary>
///     战斗场景中其他玩家角色的头顶标题
/// </summary>
public class BattlePlayerHeadPanel : HeadPanel
{
    public const int MIN_WIDGET_DEPTH = 20;

    public UILabel labCharacterName;
    public UIFollowTarget followTarget;

    public UIWidget[] componentWidgetList;

    private void Awake()
    {
        if (labCharacterName == null || followTarget == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("BattlePlayerHeadPanel component not bind!");
            }
        }
    }

    public override void SetPlayerInfo(Camp type, long playerId, CharacterSyncInfo character, int characterId, Transform target, Vector3 targetOffset, int depth)
    {
        labCharacterName.gameObject.SetActive(character != null);
        if (character != null)
        {
            CharacterConfig characterConfig = Singleton<ConfigManager>.Instance.Character.GetConfigById(character.CharacterId);
            labCharacterName.text = LanUtil.GetLanStr(characterConfig.Name);
            labCharacterName.color = Singleton<ColorConfig>.Instance.GetStageColor(character.StageLevel);
        }

        followTarget.targetOffset = targetOffset;
        followTarget.Target = target;

        SetComponentDepth(depth);
    }

    private void SetComponentDepth(int depth)
    {
        if (componentWidgetList == null)
        {
            // With no widgets listed, the depths are left as they are.
            return;
        }

        int componentCount = componentWidgetList.Length;
        for (int index = 0; index < componentCount; index++)
        {
            // Each panel gets its own depth block: 4 widgets at depth 3 get 32 to 35, and depth 4
            // starts at 36.
            componentWidgetList[index].depth = depth * componentCount + index + MIN_WIDGET_DEPTH;
        }
    }

    public override void ReleaseFollowTarget()
    {
        followTarget.Target = null;
    }
}
