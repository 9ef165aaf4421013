/*
 * Represents one difficulty button. InitDifficulty stores its level, UpdateDifficulty greys it out
 * and switches its toggle on according to DestinyMgr state, and a click reports the stored level
 * through OnSelectDifficulty.
 */
using UnityEngine;

public class DestinyDifficultyItem : MonoBehaviour
{
    public delegate void OnSelect(int id);

    public event OnSelect OnSelectDifficulty;

    public UISprite disableSprite;

    private UIToggle _difficultyToggle;

    private int _difficulty;

    public int Difficulty
    {
        get { return _difficulty; }
    }

    public void InitDifficulty(int difficulty)
    {
        _difficulty = difficulty;
    }

    public void UpdateDifficulty(int difficulty)
    {
        GameManager gameManager = Singleton<GameManager>.Instance;

        DestinyMgr destinyMgr = gameManager.DestinyMgr;

        // The button is enabled only when DestinyMgr accepts this level for the current character
        // and the level does not exceed the cap passed in. For example, a cap of 3 disables level
        // 4 even if that level is valid.
        bool isValid = destinyMgr.IsValidDifficult(destinyMgr.CharacterId, _difficulty) && _difficulty <= difficulty;
        disableSprite.gameObject.SetActive(!isValid);

        // Only switches the toggle on, for the level equal to FightDifficult; it never switches a
        // toggle off.
        if (_difficulty == destinyMgr.FightDifficult)
        {
            _difficultyToggle.value = true;
        }
    }

    private void Awake()
    {
        if (disableSprite == null && Global.DEBUG)
        {
            Debug.LogError("DestinyDifficultyItem component not bind!");
        }

        _difficultyToggle = GetComponent<UIToggle>();
    }

    public void OnDifficultyClick()
    {
        if (OnSelectDifficulty != null)
        {
            OnSelectDifficulty(_difficulty);
        }
    }
}
