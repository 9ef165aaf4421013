/*
 * Overhead label for a character that follows a target transform and shows the player level and
 * name, a VIP icon and the character name colored by stage. SetPlayerInfo chooses the mode. For
 * enemies, the data comes once from the main scene's other-player info, and a check button opens
 * OtherPlayerInfo. Otherwise the main player's data is shown and refreshed from its level, VIP,
 * name and stage-up events. Widget depths are spread by the depth argument so overlapping labels
 * draw in a fixed order.
 */
using System.Text;
using UnityEngine;

/// <summary>
///     头顶用户信息
/// </summary>
public class PlayerHeadPanel : HeadPanel
{
    /// <summary>
    /// Lowest depth any widget of these panels is given; it is added after the per-panel offset.
    /// </summary>
    public const int MIN_WIDGET_DEPTH = 20;

    public UILabel labPlayerName;
    public UILabel labCharacterName;

    public UISprite nameBack;
    public UISprite vipIcon;
    public UIButton checkBtn;
    public UIFollowTarget followTarget;

    public UIWidget[] componentWidgetList;

    private long _playerId;
    private int _characterId;
    /// <summary>
    /// Remembered so the main-player event handlers can ignore enemy panels.
    /// </summary>
    private Camp _camp;

    private void Awake()
    {
        if (labPlayerName == null ||
            labCharacterName == null ||
            nameBack == null ||
            vipIcon == null ||
            checkBtn == null ||
            followTarget == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("PlayerHeadPanel component not bind!");
            }
        }
        EventDelegate.Add(checkBtn.onClick, OnCheckPlayerInfo);
        GameManager gameManager = Singleton<GameManager>.Instance;
        // Subscribed for every panel, enemy or not; each handler returns early when _camp is
        // Enemy.
        gameManager.MainPlayer.OnCharacterInfoChangedEvent += OnCharacterInfoChanged;
        gameManager.MainPlayer.OnPlayerAttributeChangedEvent += OnPlayerAttributeChanged;
        gameManager.MainPlayer.OnCharacterNameChangedEvent += OnCharacterNameChangedEvent;
    }

    private void OnDestroy()
    {
        GameManager gameManager = Singleton<GameManager>.Instance;
        if (gameManager != null)
        {
            gameManager.MainPlayer.OnCharacterInfoChangedEvent -= OnCharacterInfoChanged;
            gameManager.MainPlayer.OnPlayerAttributeChangedEvent -= OnPlayerAttributeChanged;
            gameManager.MainPlayer.OnCharacterNameChangedEvent -= OnCharacterNameChangedEvent;
        }
    }

    public override void SetPlayerInfo(Camp type, long playerId, CharacterSyncInfo character, int characterId, Transform target, Vector3 targetOffset, int depth)
    {
        _playerId = playerId;
        _characterId = characterId;
        _camp = type;
        bool isEnemy = type == Camp.Enemy;
        // Enemy data is read once here and is not refreshed by later events.
        if (isEnemy)
        {
            GameManager gameManager = Singleton<GameManager>.Instance;
            PlayerSyncInfo playerSyncInfo = gameManager.MainSceneMgr.GetOtherPlayerInfoById(_playerId);
            vipIcon.gameObject.SetActive(playerSyncInfo.VipLevel > 0);
            labPlayerName.text = GetPlayerName(playerSyncInfo.PlayerName, playerSyncInfo.PlayerLevel);
            labPlayerName.color = Color.white;

            // character may be null, and the character label then keeps whatever text it had.
            if (character != null)
            {
                SetCharacterName(character.CharacterId, character.StageLevel);
            }
        }
        else
        {
            UpdatePlayerInfo();
        }

        // Only enemy labels get the name backing and the clickable check button.
        checkBtn.gameObject.SetActive(isEnemy);
        nameBack.gameObject.SetActive(isEnemy);
        followTarget.targetOffset = targetOffset;
        followTarget.Target = target;

        SetComponentDepth(depth);
    }

    /// <summary>
    /// Gives each panel its own block of componentCount depths. Example: 4 widgets at depth 3 get
    /// 32, 33, 34 and 35, and depth 4 starts at 36, so the blocks never overlap.
    /// </summary>
    private void SetComponentDepth(int depth)
    {
        int componentCount = componentWidgetList.Length;
        for (int index = 0; index < componentCount; index++)
        {
            componentWidgetList[index].depth = depth * componentCount + index + MIN_WIDGET_DEPTH;
        }
    }

    private void OnPlayerAttributeChanged(PlayerAttributeType type, int value)
    {
        if (_camp == Camp.Enemy)
        {
            return;
        }

        // Only level and VIP changes affect the shown text.
        bool isPlayerInfoChanged = type == PlayerAttributeType.Level || type == PlayerAttributeType.VipLevel;
        if (!isPlayerInfoChanged)
        {
            return;
        }

        UpdatePlayerInfo();
    }

    private void OnCharacterNameChangedEvent(string newName,string oldName)
    {
        if (_camp == Camp.Enemy)
        {
            return;
        }

        UpdatePlayerInfo();
    }

    private void UpdatePlayerInfo()
    {
        GameManager gameManager = Singleton<GameManager>.Instance;
        MainPlayer mainPlayer = gameManager.MainPlayer;
        PlayerBaseInfo playerInfo = mainPlayer.PlayerInfo;
        vipIcon.gameObject.SetActive(playerInfo.VipLevel > 0);
        labPlayerName.text = GetPlayerName(playerInfo.PlayerName, playerInfo.PlayerLevel);
        labPlayerName.color = Color.green;
        Character character = mainPlayer.GetCharacterById(_characterId);
        // Stage falls back to 0 when the main player has no character with this id.
        int stageLevel = character == null ? 0 : character.Info.StageLevel;
        SetCharacterName(_characterId, stageLevel);
    }

    private void OnCharacterInfoChanged(Character character, CharacterChangedType type)
    {
        if (_camp == Camp.Enemy)
        {
            return;
        }

        // Only a stage-up of the bound character changes the label.
        if (character.Info.CharId != _characterId || type != CharacterChangedType.StageUp)
        {
            return;
        }

        UpdatePlayerInfo();
    }

    /// <summary>
    /// Builds the language prefix, then the level, a space and the name. It uses a shared
    /// StringBuilder, cleared first, so the result is turned into a string before anything else can
    /// reuse the builder.
    /// </summary>
    private static string GetPlayerName(string name, int level)
    {
        StringBuilder sb = Global.defaultStringBuilder;
        sb.Clear();
        sb.Append(LanUtil.GetLanStr(30));
        sb.Append(level.ToString());
        sb.Append(" ");
        sb.Append(name);

        return sb.ToString();
    }

    private void SetCharacterName(int characterId, int stageLevel)
    {
        CharacterConfig characterConfig = Singleton<ConfigManager>.Instance.Character.GetConfigById(characterId);
        labCharacterName.text = LanUtil.GetLanStr(characterConfig.Name);
        labCharacterName.color = Singleton<ColorConfig>.Instance.GetStageColor(stageLevel);
    }

    public override void ReleaseFollowTarget()
    {
        followTarget.Target = null;
    }

    private void OnCheckPlayerInfo()
    {
        // SystemType.Character makes OtherPlayerInfo look the player up in the main scene.
        OtherPlayerInfo.PlayerInfo playerInfo = new OtherPlayerInfo.PlayerInfo(SystemType.Character, _playerId);
        Singleton<UIManager>.Instance.OpenPanel(PanelType.OtherPlayerInfoPanel, false, playerInfo);
    }
}
