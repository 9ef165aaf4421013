/*
 * Shows one assist character as a row in the assist list and turns a click on it into a deploy or
 * withdraw request. UpdateAssistCharacter fills the head icon, name, level, scaled fight power and
 * soul ability text. It then calls SetFightState, which picks which of the selected, selectable,
 * gold-cost and forbidden markers are visible. The state it stores is what OnClickGoFight reads
 * later, so a row has to be updated before a click on it does anything.
 */
using System.Text;
using UnityEngine;

public class AssistCharacterItem : MonoBehaviour
{
    public AssistCharacterPanel assistCharacterPanel;
    public CharacterHeadIcon headIcon;
    public UILabel nameLabel;
    public UILabel lvLabel;
    public UILabel fightPowerLabel;
    public UILabel assistDescLabel;
    public UISprite selectedSpr;
    public UISprite canSelectSpr;
    public UISprite forbidSelectSpr;
    public UISprite assistGoldSpr;
    public UILabel assistGoldLabel;

    /// <summary>
    /// Character last passed to UpdateAssistCharacter; it stays null until the first update.
    /// </summary>
    private AssistCharacter _assistCharacter;
    private AssistFightState _curFightState;

    void Awake()
    {
        if (headIcon == null ||
            nameLabel == null ||
            fightPowerLabel == null ||
            assistDescLabel == null ||
            selectedSpr == null ||
            canSelectSpr == null ||
            forbidSelectSpr == null ||
            lvLabel == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("AssistCharacterItem bind error");
            }
            return;
        }
    }

    public void UpdateAssistCharacter(AssistCharacter character)
    {
        _assistCharacter = character;

        headIcon.UpdateHead(character.CharacterId, character.GetStage(), character.GetGrowthLevel(), true);

        CharacterConfig config = ConfigManager.Instance.Character.GetConfigById(character.CharacterId);
        // The builder is shared through Global, so it is cleared before each format to drop text
        // left by earlier users.
        StringBuilder sb = Global.defaultStringBuilder;
        nameLabel.text = LanUtil.GetLanStr(config.Name);

        StringBuilderExtension.Clear(sb);
        lvLabel.text = sb.AppendFormat(LanUtil.GetLanStr(5402), character.GetLv()).ToString();

        StringBuilderExtension.Clear(sb);
        // Fight power is scaled by the support factor and rounded up: 1001 at a scale of 0.5 gives
        // 500.5, shown as 501.
        int fightPower = Mathf.CeilToInt(character.GetFightPower() * AssistCharacterMgr.SupportScale);
        fightPowerLabel.text = sb.AppendFormat(LanUtil.GetLanStr(5403), fightPower).ToString();

        SoulAbilityInfo abilityInfo = character.GetAssistSoulAbilityInfo();
        assistDescLabel.text = SoulAbilityMgr.GetSoulAbilityDesc(character.CharacterId, abilityInfo.Id, abilityInfo.SoulAbilityLevel);

        SetFightState(character.AssistState);
    }

    public AssistCharacter AssistCharacter
    {
        get { return _assistCharacter; }
    }

    /// <summary>
    /// A selectable character is deployed only when the gold check passes; otherwise the
    /// exchange-gold notice opens. A selected one is withdrawn, and any other state does nothing.
    /// </summary>
    public void OnClickGoFight()
    {
        if (_curFightState == AssistFightState.CanSelect)
        {
            if (GameManager.Instance.AssistCharacterMgr.CheckAssistCharacterCostGold(_assistCharacter))
            {
                assistCharacterPanel.GoFight(_assistCharacter, true);
            }
            else
            {
                Singleton<AlertMgr>.Instance.NoticeExchangeGold();
            }
        }
        else if (_curFightState == AssistFightState.Selected)
        {
            assistCharacterPanel.GoFight(_assistCharacter, false);
        }
    }

    void SetFightState(AssistFightState state)
    {
        _curFightState = state;

        selectedSpr.gameObject.SetActive(state == AssistFightState.Selected);
        // In the selectable state, a nonzero gold cost replaces the plain selectable marker with
        // the cost label. The label is drawn red when the player holds less gold than the cost.
        if (state == AssistFightState.CanSelect)
        {
            int assistGold = _assistCharacter.GetAssistGold();
            if (assistGold != 0)
            {
                canSelectSpr.gameObject.SetActive(false);
                assistGoldSpr.gameObject.SetActive(true);
                assistGoldLabel.text = string.Format(LanUtil.GetLanStr(5409), assistGold);
                assistGoldLabel.color = GameManager.Instance.MainPlayer.PlayerInfo.Gold < assistGold ? Color.red : Color.white;
            }
            else
            {
                canSelectSpr.gameObject.SetActive(true);
                assistGoldSpr.gameObject.SetActive(false);
            }
        }
        else
        {
            // Selected and forbidden rows show neither the cost nor the selectable marker.
            assistGoldSpr.gameObject.SetActive(false);
            canSelectSpr.gameObject.SetActive(false);
        }
        forbidSelectSpr.gameObject.SetActive(state == AssistFightState.ForbidSelect);
    }

    public AssistFightState state
    {
        get { return _curFightState; }
    }
}
