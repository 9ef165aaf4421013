/*
 * Shows a character's chip portrait with a fill-progress overlay and a marker sprite. Awake gives
 * the head sprite the UI manager's desaturate material. UpdateHeadInfo then sets the fill amount,
 * toggles the marker, and points the head and progress sprites at the same portrait from the
 * character resource config.
 */
using UnityEngine;


public class ChipHead : MonoBehaviour
{
    public UISprite headSpr;
    public UISprite progress;
    public UISprite lockSpr;

    void Awake()
    {
        if (headSpr == null || progress == null || lockSpr == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("ChipHead bind error");
            }
        }
        headSpr.CustomMaterial = Singleton<UIManager>.Instance.DesaturateMaterial;
    }

    public void UpdateHeadInfo(SelectCharacter selecCharacter)
    {
        progress.fillAmount = selecCharacter.ChipProgress;
        // The marker turns on only once progress reaches 1.0. For example, 0.99 leaves it hidden.
        lockSpr.gameObject.SetActive(selecCharacter.ChipProgress >= 1.0f);
        CharacterResourceConfig charResCfg = null;
        CharacterResourceConfig.CharacterResource charRes = CharacterResourceConfig.GetResource(selecCharacter.HeadPotrait, 0, out charResCfg);
        if (charRes != null)
        {
            headSpr.atlas = charResCfg.HeadPortraitAtlas;
            headSpr.spriteName = charRes.headPortrait;
            progress.atlas = charResCfg.HeadPortraitAtlas;
            progress.spriteName = charRes.headPortrait;
        }
    }
}
