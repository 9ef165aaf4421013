/*
 * Fills a character card from config ids: portrait, stage border, growth-level icon, name and
 * level text. SetCharacter looks the id up in the character configs first, then the monster
 * configs. SetCharacterManually takes the resource and name ids directly. Both store the id and
 * then go through SetPortrait, which skips any widget left unbound. IsEnabled greys out the
 * portrait and border.
 */
using UnityEngine;

public class CharacterInfoController : MonoBehaviour
{
    public UISprite portraitSprite;
    public UISprite border;
    public UISprite growthLevelIco;

	public UILabel nameLabel;
    /// <summary>
    /// 等级贴图/名字贴图（可以为空）
    /// </summary>
    public UILabel characterLevel;

    public bool isMakePixelPerfect = true;

    private int _characterId;
    private bool _isEnabled = true;

    public bool IsEnabled
    {
        get
        {
            return _isEnabled;
        }
        set
        {
            // Setting the same value again does nothing, so materials are swapped only on a real
            // change.
            if (_isEnabled == value)
            {
                return;
            }

            _isEnabled = value;

            // A null material returns the sprites to their normal material, while the UIManager
            // desaturate material greys them out. portraitSprite is used here without a null
            // check.
            Material material = _isEnabled ? null : Singleton<UIManager>.Instance.DesaturateMaterial;
            portraitSprite.CustomMaterial = material;
            if (border != null)
            {
                border.CustomMaterial = material;
            }
        }
    }

    public int CharacterId
    {
        get
        {
            return _characterId;
        }
    }

    void Awake()
    {
        if (portraitSprite == null && Global.DEBUG)
        {
            Debug.LogWarning(string.Format("{0}: Portrait sprite not bind!", name));
        }
    }

    public void SetCharacterManually(int resourceId, int characterId = 0, int stage = 0, int growthLevel = 0, int nameId = 0,int level=0)
    {
        _characterId = characterId;
        SetPortrait(resourceId, stage, growthLevel, nameId,level);
    }

    public void SetCharacter(int id, int stage = 0, int growthLevel = 0,int level=0)
    {
        _characterId = id;

        int resourceId = 0;
        // Holds a language string id, not text.
        int name = 0;
        CharacterConfig config = Singleton<ConfigManager>.Instance.Character.FindConfigById(id);
        if (config != null)
        {
            resourceId = config.ResourceId;
            name = config.Name;
        }
        else
        {
            MonsterConfig cfg = Singleton<ConfigManager>.Instance.MonsterConfig.GetConfigById(id);
            if (cfg != null)
            {
                resourceId = cfg.ResourceId;
                name = cfg.Name;
            }
            else
            {
                // An id found in neither config keeps the previous portrait and name, although
                // _characterId has already been replaced by the new id.
                return;
            }
        }

        SetPortrait(resourceId, stage, growthLevel,name,level);
    }

    private void SetPortrait(int resourceId, int stage = 0, int growthLevel = 0, int nameId = 0,int level=0)
    {
        if (nameLabel != null)
        {
            nameLabel.text = LanUtil.GetLanStr(nameId);
        }

        if (null != characterLevel)
        {
            // The level is formatted into language string 3814.
            characterLevel.text = string.Format(LanUtil.GetLanStr(3814), level);
        }

        if (portraitSprite != null)
        {
            CharacterResourceConfig config = null;
            // The portrait is picked by resource id and stage, and the out config supplies its
            // atlas. When no resource is found, the sprite keeps its old image.
            CharacterResourceConfig.CharacterResource resource =
                CharacterResourceConfig.GetResource(resourceId, stage, out config);
            if (resource != null)
            {
                portraitSprite.atlas = config.HeadPortraitAtlas;
                portraitSprite.spriteName = resource.headPortrait;
                if (isMakePixelPerfect)
                {
                    portraitSprite.MakePixelPerfect();
                }
            }
        }
        if (border != null)
        {
            ResourceConfig config = null;
            // The border depends only on the stage, not on the character.
            ResourceConfig.Resource resource =
                ResourceConfig.GetResource(ResourceConfig.ResourceType.CharacterStageBorder, stage, out config);
            if (resource != null)
            {
                border.atlas = config.IconAtlas;
                border.spriteName = resource.iconSprite;
            }
        }

        if (null != growthLevelIco)
        {
            // A growth level of 0 hides the icon. Any other value shows it, and if no resource
            // exists for that level, the icon shows its previous sprite.
            if (0 == growthLevel)
            {
                growthLevelIco.gameObject.SetActive(false);
            }
            else
            {
                growthLevelIco.gameObject.SetActive(true);
                ResourceConfig config = null;
                ResourceConfig.Resource resource =
                ResourceConfig.GetResource(ResourceConfig.ResourceType.CharacterGrowthLevel, growthLevel, out config);
                if (resource != null)
                {
                    growthLevelIco.atlas = config.IconAtlas;
                    growthLevelIco.spriteName = resource.iconSprite;

                }               
            }
        }
    }

}
