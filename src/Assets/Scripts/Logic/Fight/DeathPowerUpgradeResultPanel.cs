/*
 * Shows the result of a death power upgrade. DeathPowerPanel opens it with an UpgradeMode as the
 * parameter. When opening starts, the close button is hidden and the fast section is shown only
 * for Fast. A normal result is then filled from the current level's buff, and a fast result from
 * DeathPowerMgr's star cost and gained attributes. The close button reappears when opening
 * finishes, and after closing the panel plays the tween of the attribute type stored by the last
 * normal fill.
 */
using UnityEngine;
using System.Text;

[RequireComponent(typeof(OpenClosePanel))]
public class DeathPowerUpgradeResultPanel : MonoBehaviour
{
    #region Public Variables
    public GameObject closeBtn;

    public UILabel textLabel;

    public UIPlayTween atkTween;
    public UIPlayTween defTween;
    public UIPlayTween spTween;
    public UIPlayTween hpTween;
    public UIPlayTween mpTween;
    public UIPlayTween criTween;

    #endregion

    #region Private Variables

    private OpenClosePanel _selfOpenClosePanel;
    /// <summary>
    /// Written only in SetNormal and read by PlayTextTween after closing; SetFast leaves it
    /// unchanged.
    /// </summary>
    private AttributeType _curAttributeType;

    public UILabel atked;
    public UILabel defed;
    public UILabel hped;
    public UILabel sped;
    public UILabel crited;
    public UILabel labelStarCost;
    public UIGrid attributeGrid;

    public GameObject fastRoot;

    #endregion

    private void Awake()
    {
        // Only closeBtn is checked; if it is missing, no panel events are subscribed.
        if (closeBtn == null)
        {
            if (Global.DEBUG) Debug.LogWarning("Bind Error: bind objects can not be null.");
            return;
        }

        _selfOpenClosePanel = GetComponent<OpenClosePanel>();

        _selfOpenClosePanel.OnOpenStartEvent += OnPanelStartOpen;
        _selfOpenClosePanel.OnOpenFinishedEvent += OnPanelOpenFinished;
        _selfOpenClosePanel.OnCloseFinishedEvent += OnPanelCloseFinished;
    }

    private void OnDestroy()
    {
        if (_selfOpenClosePanel != null)
        {
            _selfOpenClosePanel.OnOpenStartEvent -= OnPanelStartOpen;
            _selfOpenClosePanel.OnOpenFinishedEvent -= OnPanelOpenFinished;
            _selfOpenClosePanel.OnCloseFinishedEvent -= OnPanelCloseFinished;
        }
    }

    private void OnPanelStartOpen(object param)
    {
        // Unboxes the open parameter, so the panel has to be opened with an UpgradeMode value, as
        // DeathPowerPanel.ShowUpgradResult does.
        DeathPowerPanel.UpgradeMode mode = (DeathPowerPanel.UpgradeMode)param;

        // Stays hidden until OnPanelOpenFinished shows it.
        closeBtn.gameObject.SetActive(false);

        fastRoot.SetActive(mode == DeathPowerPanel.UpgradeMode.Fast);


        if (mode == DeathPowerPanel.UpgradeMode.Normal)
        {
            SetNormal();
        }
        else if (mode == DeathPowerPanel.UpgradeMode.Fast)
        {
            SetFast();
        }
    }

    private void SetNormal()
    {
        // Reads the current level's config and its buff, then shows the buff's first attribute.
        int curId = Singleton<GameManager>.Instance.DeathPowerMgr.CurDeathPowerId;
        DeathPowerConfig curLevelConfig = Singleton<ConfigManager>.Instance.DeathPowerConfig.GetConfigById(curId);

        SystemBuff systemBuff = Singleton<ConfigManager>.Instance.SystemBuff.GetConfigById(curLevelConfig.BuffId);
        AttributeTypeValueEx attriType = systemBuff.Attributes[0];
        _curAttributeType = (AttributeType)attriType.type;

        // The shared builder is cleared first, and its content is formatted into the label before
        // this method returns.
        StringBuilder sb = Global.defaultStringBuilder;
        sb.Clear();

        // A type outside these six leaves the builder empty, so the outer text receives an empty
        // value.
        switch (_curAttributeType)
        {
            case AttributeType.Atk:
                sb.AppendFormat(LanUtil.GetLanStr(5802), attriType.value);
                break;
            case AttributeType.Def:
                sb.AppendFormat(LanUtil.GetLanStr(5805), attriType.value);
                break;
            case AttributeType.Sp:
                sb.AppendFormat(LanUtil.GetLanStr(5804), attriType.value);
                break;
            case AttributeType.Hp:
                sb.AppendFormat(LanUtil.GetLanStr(5801), attriType.value);
                break;
            case AttributeType.Mp:
                sb.AppendFormat(LanUtil.GetLanStr(5803), attriType.value);
                break;
            case AttributeType.Crit:
                // Crit is scaled by 100 and shown with one decimal; for example, 0.025 becomes
                // "2.5".
                sb.AppendFormat(LanUtil.GetLanStr(5806), (attriType.value * 100).ToString("0.0"));
                break;
        }

        // string.Format turns the builder into text through its ToString.
        textLabel.text = string.Format(LanUtil.GetLanStr(5817), sb);
    }

    private void SetFast()
    {
        textLabel.text = LanUtil.GetLanStr(129375);

        int costStar = Singleton<GameManager>.Instance.DeathPowerMgr.CurCostStar;
        labelStarCost.text = string.Format(LanUtil.GetLanStr(129376), costStar);

        UpdateAttribute();
    }

    private void UpdateAttribute()
    {
        // Each stat below is rounded up, and its label is shown only when the result is positive.
        // For example, atk 0.2 rounds up to 1 and is shown, while 0 hides the label.
        CharacterAttributesMin attributes = Singleton<GameManager>.Instance.DeathPowerMgr.CurUpAttributes;

        int humanAttackV = Mathf.CeilToInt(attributes.atk);
        if (humanAttackV > 0)
        {
            atked.text = string.Format(LanUtil.GetLanStr(3102), humanAttackV);
            atked.gameObject.SetActive(true);
        }
        else
        {
            atked.gameObject.SetActive(false);
        }

        int humanDefenceV = Mathf.CeilToInt(attributes.def);
        if (humanDefenceV > 0)
        {
            defed.text = string.Format(LanUtil.GetLanStr(3103), humanDefenceV);
            defed.gameObject.SetActive(true);
        }
        else
        {
            defed.gameObject.SetActive(false);
        }

        int humanHpV = Mathf.CeilToInt(attributes.hp);
        if (humanHpV > 0)
        {
            hped.text = string.Format(LanUtil.GetLanStr(3101), humanHpV);
            hped.gameObject.SetActive(true);
        }
        else
        {
            hped.gameObject.SetActive(false);
        }

        int humanSpeedV = Mathf.CeilToInt(attributes.sta);
        if (humanSpeedV > 0)
        {
            sped.text = string.Format(LanUtil.GetLanStr(3104), humanSpeedV);
            sped.gameObject.SetActive(true);
        }
        else
        {
            sped.gameObject.SetActive(false);
        }

        float humanCritValue = attributes.crit;
        if (humanCritValue > 0)
        {
            // Picks between two format strings according to whether crit times 1000 ends in zero.
            // For example, 0.05 gives 50 and takes the first string, while 0.055 gives 55 and
            // takes the second.
            int defaultId = Mathf.RoundToInt(humanCritValue * 1000) % 10 == 0 ? 32 : 34;
            crited.text = string.Format(LanUtil.GetLanStr(defaultId), humanCritValue).ToString();
            crited.gameObject.SetActive(true);
        }
        else
        {
            crited.gameObject.SetActive(false);
        }

        // Repositions the grid after the labels have been shown or hidden.
        attributeGrid.Reposition();
    }

    private void OnPanelOpenFinished()
    {
        closeBtn.gameObject.SetActive(true);
    }

    private void OnPanelCloseFinished()
    {
        // The attribute tween plays only after the panel has fully closed.
        PlayTextTween();
    }

    private void PlayTextTween()
    {
        switch (_curAttributeType)
        {
            case AttributeType.Atk:
                atkTween.PlayForward();
                break;
            case AttributeType.Def:
                defTween.PlayForward();
                break;
            case AttributeType.Sp:
                spTween.PlayForward();
                break;
            case AttributeType.Hp:
                hpTween.PlayForward();
                break;
            case AttributeType.Mp:
                mpTween.PlayForward();
                break;
            case AttributeType.Crit:
                criTween.PlayForward();
                break;
        }
    }
}
