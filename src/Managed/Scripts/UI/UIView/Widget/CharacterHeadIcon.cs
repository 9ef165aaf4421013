/*
 * Fills a character portrait widget from configuration. UpdateHead looks up the character by id,
 * resolves the head portrait, stage border, type, growth-level and restrain icons through resource
 * lookups, and shows or hides each sprite to match. SetUnknowState clears the id and validity
 * flag, hides the portrait and extra badges, and shows the unknown sprite with the stage-0 border.
 * The stored id and validity flag are read by the click handler. Awake wires that handler only
 * when detail display is enabled. It opens the detail panel for an unlocked, valid character and
 * otherwise shows item tips for the character's pieces id.
 */
using UnityEngine;

public class CharacterHeadIcon : MonoBehaviour
{
    public CharacterHeadType headType;

    public UISprite headIcon;
    public UISprite frame;
    public UISprite gougouSpr;
    public UISprite unKnownSpr;
    public UISprite characterType;
    /// <summary>
    /// 成长等级标志
    /// </summary>
    public UISprite growthLevelIco;
    /// <summary>
    /// 天敌标志
    /// </summary>
    public UISprite testrainIco;

    // 是否显示详情
    public bool isShowCharacterDetail;
    /// <summary>
    /// Taken from the head sprite's object in Awake. It stays null if Awake returns early or no
    /// UIButton is attached, and UpdateHead then writes the sprite name directly.
    /// </summary>
    private UIButton _headIconBtn;

    private int _charId;

    private bool _isValid;

    void Awake()
    {
        // UpdateHead and SetUnknowState use both sprites without null checks. A missing one stops
        // setup here, so no button is cached and no click handler is added.
        if (headIcon == null || frame == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("CharacterHeadIcon bind error");
            }
            return;
        }

        // For the GouCondition type, UpdateHead and SetUnknowState toggle gougouSpr without a null
        // check, so it must be bound.
        if (headType == CharacterHeadType.GouCondition && gougouSpr == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("GouCondition CharacterHeadIcon bind error");
            }
            return;
        }

        _headIconBtn = headIcon.GetComponent<UIButton>();

        if (isShowCharacterDetail)
        {

            // The flag is read only once, here in Awake. Changing isShowCharacterDetail later does
            // not add or remove the click handler.
            EventDelegate.Add(_headIconBtn.onClick, OnShowCharacterDetailPanel);
        }
    }

    /// <summary>
    /// Expects Awake to have run so the button is resolved. With charId 0 no config is read, so
    /// resId is 0 and the resource lookup for that id and stage decides between portrait and
    /// unknown sprite.
    /// </summary>
    public void UpdateHead(
        int charId,
        int stage,
        int growthLevel,
        bool isValid = true)
    {
        // Both values are kept for OnShowCharacterDetailPanel, which uses them to choose between
        // the detail panel and the item tips.
        _isValid = isValid;
        _charId = charId;

        ConfigManager configManager = Singleton<ConfigManager>.Instance;
        // get character config
        var charConfig = charId == 0 ? null
            : configManager.Character.GetConfigById(charId);
        int resId = charConfig == null ? 0 : charConfig.ResourceId;
        CharacterResourceConfig resConfig = null;
        var resource = CharacterResourceConfig.GetResource(
            resId, stage, out resConfig);

        // If no resource is found, the portrait is hidden and the unknown sprite, when bound, is
        // shown in its place.
        if (resource != null)
        {
            headIcon.gameObject.SetActive(true);
            if (unKnownSpr != null)
            {
                unKnownSpr.gameObject.SetActive(false);
            }
            headIcon.atlas = resConfig.HeadPortraitAtlas;

            // 变灰效果和Button组件冲突，需特别处理
            if (_headIconBtn != null)
            {
                _headIconBtn.normalSprite = resource.headPortrait;
            }
            else
            {
                // 变灰效果
                headIcon.spriteName = resource.headPortrait;
            }
        }
        else
        {
            headIcon.gameObject.SetActive(false);

            if (unKnownSpr != null)
            {
                unKnownSpr.gameObject.SetActive(true);

            }
        }

        ResourceConfig frameResConfig = null;
        var frameResource = ResourceConfig.GetResource(
            ResourceConfig.ResourceType.CharacterStageBorder, stage, out frameResConfig);

        // When no border exists for the stage, the frame keeps its previous atlas and sprite.
        if (frameResource != null)
        {
            frame.atlas = frameResConfig.IconAtlas;
            frame.spriteName = frameResource.iconSprite;
        }

        // Normal heads are never greyed. Other types get the shared desaturate material when
        // invalid and have it cleared when valid, so isValid false gives a grey portrait.
        if (headType != CharacterHeadType.Normal)
        {
            headIcon.CustomMaterial = isValid ? null : Singleton<UIManager>.Instance.DesaturateMaterial;
            if (headType == CharacterHeadType.GouCondition)
            {
                gougouSpr.gameObject.SetActive(isValid);
            }
        }

        // Runs only when a config was found. With charId 0 the sprite keeps whatever active state
        // it had before.
        if (characterType != null && charConfig != null)
        {
            characterType.gameObject.SetActive(true);
            int iconId = configManager.IconConfig.GetIconId(
                IconSystemId.CharacterType, charConfig.CharacterType);
            ResourceConfig typeResConfig = null;
            var typeResource = ResourceConfig.GetResource(
                ResourceConfig.ResourceType.Icon, iconId, out typeResConfig);
            if (typeResource != null)
            {
                var atlas = typeResConfig.IconAtlas;
                // The atlas is switched only if it holds the sprite name. Otherwise only the name
                // changes, on the current atlas.
                if (atlas.ContainsSprite(typeResource.iconSprite))
                {
                    characterType.atlas = typeResConfig.IconAtlas;
                }
                characterType.spriteName = typeResource.iconSprite;
            }
        }
        if (growthLevelIco != null)
        {
            // Level 0 hides the badge. Any other value shows it and looks up the
            // CharacterGrowthLevel resource with that id; for example, level 2 uses resource 2.
            if (growthLevel == 0)
            {
                growthLevelIco.gameObject.SetActive(false);
            }
            else
            {
                growthLevelIco.gameObject.SetActive(true);
                // update level ico
                ResourceConfig growthResConfig = null;
                var resGrowth = ResourceConfig.GetResource(
                    ResourceConfig.ResourceType.CharacterGrowthLevel,
                    growthLevel, out growthResConfig);
                if (resGrowth != null)
                {
                    growthLevelIco.atlas = growthResConfig.IconAtlas;
                    growthLevelIco.spriteName = resGrowth.iconSprite;
                }
            }
        }
        // Same lookup as the type badge, but keyed by the config's restrain value under the
        // Restrain icon system.
        if (testrainIco != null && charConfig != null)
        {
            testrainIco.gameObject.SetActive(true);
            int iconId = configManager.IconConfig.GetIconId(
                IconSystemId.Restrain, charConfig.Restrain);
            ResourceConfig typeResConfig = null;
            var typeResource = ResourceConfig.GetResource(
                ResourceConfig.ResourceType.Icon, iconId, out typeResConfig);
            if (typeResource != null)
            {
                var atlas = typeResConfig.IconAtlas;
                if (atlas.ContainsSprite(typeResource.iconSprite))
                {
                    testrainIco.atlas = typeResConfig.IconAtlas;
                }
                testrainIco.spriteName = typeResource.iconSprite;
            }
        }
    }

    /// <summary>
    /// Sets the id to 0, so a later click only logs a warning. The border is taken from stage 0.
    /// </summary>
    public void SetUnknowState()
    {
        _charId = 0;
        _isValid = false;


        headIcon.gameObject.SetActive(false);
        if (headType == CharacterHeadType.GouCondition)
        {
            gougouSpr.gameObject.SetActive(false);
        }

        if (unKnownSpr != null)
        {
            unKnownSpr.gameObject.SetActive(true);
        }
        ResourceConfig frameConfig = null;
        var frameResource = ResourceConfig.GetResource(
            ResourceConfig.ResourceType.CharacterStageBorder, 0, out frameConfig);

        if (frameResource != null)
        {
            frame.atlas = frameConfig.IconAtlas;
            frame.spriteName = frameResource.iconSprite;
        }

        if (characterType != null)
        {
            characterType.gameObject.SetActive(false);
        }

        if (growthLevelIco != null)
        {
            growthLevelIco.gameObject.SetActive(false);
        }
        if (testrainIco != null)
        {
            testrainIco.gameObject.SetActive(false);
        }
    }

    public int CharId
    {
        get
        {
            return _charId;
        }
    }

    public void SetHeadColor(Color color)
    {
        headIcon.color = color;
    }

    /// <summary>
    /// With id 0, it only logs a warning and returns. An unlocked, valid character opens the detail
    /// panel; otherwise the tips panel shows the character config's pieces id.
    /// </summary>
    void OnShowCharacterDetailPanel()
    {
        if (_charId == 0)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("Invalid charId 0");
            }
            return;
        }
        var uiMgr = Singleton<UIManager>.Instance;

        // Both unlock state and validity are required. A locked character, or one set as invalid,
        // falls through to the pieces tips.
        bool isUnlocked = Singleton<GameManager>.Instance.MainPlayer.IsCharacterUnlocked(_charId);
        if (isUnlocked && _isValid)
        {
            uiMgr.OpenPanel(PanelType.CharacterDetailPanel, false, _charId, null);
        }
        else
        {
            int eqId = Singleton<ConfigManager>.Instance.Character.
                GetConfigById(_charId).PiecesId;
            ItemIconInfo.ShowTipsPanel(ItemTipsType.DetailTips, eqId, 0, null);
        }
    }

}
