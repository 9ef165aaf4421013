/*
 * Shows one time-limited buff icon and starts a flicker tween when the buff's remaining time drops
 * below flickerTime. SetBuff caches the buff record from BuffMgr, and UpdateBuffTime polls that
 * record. The tips panel is opened with the stored id.
 */
using UnityEngine;

public class TimeLimitBuff : MonoBehaviour
{
    public UISprite imgBuff;
    public UIPlayTween buffFlicker;
    public float flickerTime = 1f;

    /// <summary>
    /// Set when the flicker starts, so PlayForward is called only once per component.
    /// </summary>
    private bool _isFlickering;     // Is playing flicker animation
    private int _buffId;
    private BuffInfo _buffInfo;

    public int BuffId
    {
        get { return _buffId; }
    }

    private void Awake()
    {
        if (imgBuff == null && Global.DEBUG)
        {
            Debug.LogError("TimeLimitBuff component not bind!");
        }
    }

    public void SetBuff(int buffId)
    {
        _buffId = buffId;
        _buffInfo = GameManager.Instance.BuffMgr.GetTimeLimitBuffById(buffId);

        ResourceConfig resConfig = null;
        ResourceConfig.Resource temp = ResourceConfig.GetResource(ResourceConfig.ResourceType.AssistSkill, buffId, out resConfig);
        if (temp != null)
        {
            imgBuff.atlas = resConfig.IconAtlas;
            imgBuff.spriteName = temp.iconSprite;
        }
    }

    public void UpdateBuffTime()
    {
        float leftTime = GlobalBuffManager.GetBuffLeftTime(_buffInfo);
        if (_buffInfo == null || leftTime <= 0)
        {
            return;
        }
        // With flickerTime 1, a remaining time of 0.8 starts the flicker; a missing or expired
        // buff has already returned above.
        if (leftTime < flickerTime && _isFlickering == false)
        {
            buffFlicker.PlayForward();
            _isFlickering = true;
        }
    }

    public void ShowBuffTipsPanel()
    {
        UIManager.Instance.OpenPanel(PanelType.BuffTipsPanel, false, BuffId, null);
    }
}
