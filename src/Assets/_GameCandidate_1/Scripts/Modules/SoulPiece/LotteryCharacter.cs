/*
 * Announces the hero obtained from soul pieces. On open start, a SoulPieceInfo parameter drives
 * UpdateCharacterReward, which maps the item to a hero, sets the portrait, item icon and notice
 * text, stores the hero's rarity and plays the matching effect. The parameter's autoClosePanel
 * flag decides whether the panel closes itself once opening finishes or waits for a click on
 * closeTrigger. When closing starts, the effect chosen by the stored rarity is stopped.
 */
using UnityEngine;

/// <summary>
/// 碎片兑换成的英雄
/// </summary>
[RequireComponent(typeof(OpenClosePanel))]
public class LotteryCharacter : MonoBehaviour 
{
    public ItemIconInfo itemInfo;         //奖励物品信息
    public PortraitController characterSpr;
    public UILabel notice;                //奖励说明
    public OneTimeEffect commonEffect;
    public OneTimeEffect captainEffect;
    public OneTimeEffect superCaptainEffect;

    public UIEventTrigger closeTrigger;
    
    private OpenClosePanel _openClose;

    /// <summary>
    /// Set on each successful update; StopEffect relies on it matching the effect PlayEffect
    /// started.
    /// </summary>
    private CharacterRarity _characterRarity;
    
    /// <summary>
    /// Kept from the previous open when the open parameter is not a SoulPieceInfo.
    /// </summary>
    private bool _isAutoClosePanel = true;
    
    void Awake()
    {
        if (itemInfo == null || characterSpr == null || notice == null||
            commonEffect == null || captainEffect == null || superCaptainEffect == null) 
        {
            if(Global.DEBUG)Debug.LogWarning("lottery character bind error");
            return;
        }
        _openClose = GetComponent<OpenClosePanel>();
        _openClose.OnOpenStartEvent += OnPanelStartOpen;
        _openClose.OnOpenFinishedEvent += OnPanelFinishOpen;
        _openClose.OnCloseStartEvent += OnPanelStartClose;
        EventDelegate.Add(closeTrigger.onClick, OnClosePanel);
    }

    void OnDestroy()
    {
        if (_openClose != null)
        {
            _openClose.OnOpenStartEvent -= OnPanelStartOpen;
            _openClose.OnOpenFinishedEvent -= OnPanelFinishOpen;
            _openClose.OnCloseStartEvent -= OnPanelStartClose;
        }
    }

    private void OnPanelFinishOpen()
    {
        // In auto mode the panel starts closing as soon as its open transition ends.
        if (_isAutoClosePanel)
        {
            _openClose.ClosePanel();
        }
    }

    private void OnClosePanel()
    {
        // In auto mode, clicks on closeTrigger are ignored.
        if (!_isAutoClosePanel)
        {
            _openClose.ClosePanel();
        }
    }

    private void OnPanelStartClose()
    {
        StopEffect();
    }

    private void OnPanelStartOpen(object param)
    {
        // Any other parameter type becomes null, which skips both the update and the auto-close
        // flag.
        SoulPieceInfo soulPieceInfo = param as SoulPieceInfo;
        if (soulPieceInfo != null)
        {
            UpdateCharacterReward(soulPieceInfo.id,soulPieceInfo.count, soulPieceInfo.autoUnlock);
            _isAutoClosePanel = soulPieceInfo.autoClosePanel;
        }
    }
    
    /// <summary>
    /// 更新兑换英雄奖励信息
    /// </summary>
    private void UpdateCharacterReward(int itemId, int count, bool autoUnlock)
    {
        ConfigManager config = Singleton<ConfigManager>.Instance;
        
        int charId = config.Character.GetSoulPieceCharacterId(itemId);
        // 0 means the item maps to no hero; the panel then keeps its old content and no effect
        // plays.
        if (charId == 0) return;

        CharacterConfig charConfig = config.Character.GetConfigById(charId);
        characterSpr.SetPortrait(PortraitController.ResourceConfigType.CharacterResourceConfig,
            ResourceConfig.ResourceType.None, charConfig.ResourceId, 0, 0, false);

        itemInfo.SetItem(itemId, count);

        LotteryCharacterConfig lotteryCharConfig = config.LotteryCharacterConfig.GetConfigBySoulPiece(itemId);
        string charName = LanUtil.GetLanStr(charConfig.Name);
        // With autoUnlock, a count at or above the config's Ordinary value uses the name-only
        // text. Example: Ordinary 50 and count 60 use string 2811, while count 30 uses 2814 with
        // the count; without autoUnlock, 2814 is always used.
        if (autoUnlock)
        {
            if (count >= lotteryCharConfig.Ordinary)
            {
                notice.text = string.Format(LanUtil.GetLanStr(2811), charName);
            }
            else
            {
                notice.text = string.Format(LanUtil.GetLanStr(2814), count, charName);
            }
        }
        else
        {
            notice.text = string.Format(LanUtil.GetLanStr(2814), count, charName);
        }
        
        _characterRarity = (CharacterRarity)charConfig.GrowthLevel;

        //播放动画
        PlayEffect();
    }

    /// <summary>
    /// Any rarity other than Common or Captain plays the super captain effect.
    /// </summary>
    private void PlayEffect()
    {
        if (_characterRarity == CharacterRarity.Common)
        {
            commonEffect.ForcePlayEffect();
        }
        else if (_characterRarity == CharacterRarity.Captain)
        {
            captainEffect.ForcePlayEffect();
        }
        else
        {
            superCaptainEffect.ForcePlayEffect();
        }
    }

    private void StopEffect()
    {
        if (_characterRarity == CharacterRarity.Common)
        {
            commonEffect.StopEffect();
        }
        else if (_characterRarity == CharacterRarity.Captain)
        {
            captainEffect.StopEffect();
        }
        else
        {
            superCaptainEffect.StopEffect();
        }
    }
}
