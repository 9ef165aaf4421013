/*
 * Shows one skill sign as a background sprite and a localized description, colored through the
 * color config and text from the language table using the sign's ids.
 */
using UnityEngine;

public class SkillPreviewSignItem : MonoBehaviour
{
    public UISprite backSpr;

    public UILabel descLabel;

    private void Awake()
    {
        if (null == this.backSpr || null == this.descLabel) {
            if (Global.DEBUG) {
                Debug.LogWarning("SkillPreviewTagItem bind error");
            }
            return;
        }
    }

    public void UpdateSign(SkillSign sign)
    {
        this.backSpr.color = Singleton<ColorConfig>.Instance.GetColor(sign.backColorId);
        this.descLabel.text = LanUtil.GetLanStr(sign.descId);
    }
}
