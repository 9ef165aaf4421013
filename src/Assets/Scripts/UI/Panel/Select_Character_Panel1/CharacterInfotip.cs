/*
 * On press down, looks up the set character and its config and shows a tip with the name, stage
 * text and fight ability.
 */
using UnityEngine;

/// <summary>
/// 武将头像上的信息提示：按住头像时提示该武将的名字、阶级和战力。
/// </summary>
public class CharacterInfotip : MonoBehaviour
{
    private int _characterId;

    public int CharacterId
    {
        get { return _characterId; }
        set { _characterId = value; }
    }

    private void OnPress(bool isPressed)
    {
        // A release or an unset id (0) is ignored, as is a character missing from the player or
        // from the config.
        if (!isPressed || _characterId == 0)
        {
            return;
        }
        Character character = Singleton<GameManager>.Instance.MainPlayer.GetCharacterById(_characterId);
        CharacterConfig config = Singleton<ConfigManager>.Instance.Character.GetConfigById(_characterId);
        if (character == null || config == null)
        {
            return;
        }
        // Fight ability is rounded up, so 1234.2 shows as 1235.
        string tip = string.Format("{0} {1} {2}", LanUtil.GetLanStr(config.Name),
            string.Format(LanUtil.GetLanStr(2404), character.Stage), Mathf.CeilToInt(character.FightAbility));
        Singleton<AlertMgr>.Instance.OpenSimpleTips(tip);
    }
}
