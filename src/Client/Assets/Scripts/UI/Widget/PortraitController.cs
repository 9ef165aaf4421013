/*
 * Finds an atlas and sprite name for an id in one of two resource tables and applies them to the
 * bound UISprite, hiding the sprite when nothing is found. SetPortraitByCharacterId turns a
 * character or monster id into a resource id. It then calls SetPortrait with the
 * character-resource table, group 0 and the given stage. SetPortrait is the only method that
 * writes to the sprite, so both entry points share its hiding, resizing and gray handling.
 */
using UnityEngine;

/// <summary>
/// 立绘/大图：按 id 在指定的资源配置中找到图片，设到精灵上。
/// ResourceConfig：按图标类型(ResourceConfig.ResourceType)和 id 取图集和精灵名；
/// CharacterResourceConfig：按资源 id 和阶级取武将立绘(portrait)。
/// 找不到时隐藏精灵；变灰时用 UIManager 的去色材质。
/// </summary>
public class PortraitController : MonoBehaviour
{
    public enum ResourceConfigType
    {
        ResourceConfig,
        CharacterResourceConfig,
    }

    public UISprite portrait;

    void Awake()
    {
        if (portrait == null && Global.DEBUG)
        {
            Debug.LogWarning(string.Format("{0}: Portrait sprite not bind!", name));
        }
    }

    /// <summary>
    /// 按武将 id(或怪物 id)显示立绘
    /// </summary>
    public void SetPortraitByCharacterId(int charId, int stage, bool isGray = false)
    {
        // Stays 0 when the id matches neither a character nor a monster; SetPortrait then looks up
        // resource id 0, and the sprite is hidden unless that lookup finds something.
        int resourceId = 0;
        ConfigManager configMgr = Singleton<ConfigManager>.Instance;
        // Characters are tried first; the monster table is consulted only when FindConfigById
        // returns null, so an id present in both tables resolves to the character.
        CharacterConfig charConfig = configMgr.Character.FindConfigById(charId);
        if (charConfig != null)
        {
            resourceId = charConfig.ResourceId;
        }
        else
        {
            MonsterConfig monsterConfig = configMgr.MonsterConfig.GetConfigById(charId);
            if (monsterConfig != null)
            {
                resourceId = monsterConfig.ResourceId;
            }
        }

        SetPortrait(ResourceConfigType.CharacterResourceConfig, ResourceConfig.ResourceType.None, resourceId, stage, 0, isGray);
    }

    /// <summary>
    /// 按资源 id 显示图片。stage：武将阶级；groupId：武将资源配置组，0 为在所有组中找
    /// </summary>
    public void SetPortrait(ResourceConfigType configType, ResourceConfig.ResourceType resourceType, int id,
                            int stage = 0, int groupId = 0, bool isGray = false)
    {
        UIAtlas atlas = null;
        string spriteName = null;
        // resourceType is used only on this branch; the character branch ignores it and uses stage
        // and groupId instead.
        if (configType == ResourceConfigType.ResourceConfig)
        {
            ResourceConfig config = null;
            ResourceConfig.Resource resource = ResourceConfig.GetResource(resourceType, id, out config);
            if (resource != null)
            {
                atlas = config.IconAtlas;
                spriteName = resource.iconSprite;
            }
        }
        else
        {
            CharacterResourceConfig config = null;
            CharacterResourceConfig.CharacterResource resource = null;
            // With a nonzero groupId only that group is searched, and a missing group leaves
            // resource null.
            if (groupId == 0)
            {
                resource = CharacterResourceConfig.GetResource(id, stage, out config);
            }
            else
            {
                config = CharacterResourceConfig.GetResourceConfig(groupId);
                if (config != null)
                {
                    resource = config.FindResource(id, stage);
                }
            }
            if (resource != null)
            {
                atlas = config.PortraitAtlas;
                spriteName = resource.portrait;
            }
        }

        // spriteName stays null whenever either lookup failed, and that is the only case that
        // disables the sprite.
        if (spriteName == null)
        {
            portrait.enabled = false;
            return;
        }

        portrait.enabled = true;
        portrait.atlas = atlas;
        portrait.spriteName = spriteName;
        // Resizes the sprite to the new sprite's own size, so a portrait does not keep the
        // previous one's dimensions.
        portrait.MakePixelPerfect();
        // Passing null clears any desaturate material left over from an earlier gray call.
        portrait.CustomMaterial = isGray ? Singleton<UIManager>.Instance.DesaturateMaterial : null;
    }
}
