/*
 * Fills a story-level detail panel for one level and difficulty, using configuration data and the
 * player's mission progress. Awake gathers the reward icons already under the grid and keeps the
 * first one as a clone template. UpdateStroyLevelInfo reuses those icons, clones the template when
 * more are needed, and hides any left over. It then writes the star condition texts, turns the
 * stars recorded in the clear info gold, and shows a reward multiplier only when one applies.
 * Awake has to run before any update, because the update depends on the icon list it builds.
 */
using UnityEngine;
using System.Collections.Generic;

public class StoryLevelInfo : MonoBehaviour {

    #region member

    public UILabel difficultyBigLabel;
    public UILabel difficultyLabel;

    public List<UISprite> starsList;
    public UILabel[] starDesLabels;

    public UIGrid rewardGrid;
    public UILabel spCostLabel;
    public UILabel commonRewardLabel;
    public UILabel firstRewardLabel;

    public string grayStarSpriteName;
    public string goldStarSpriteName;

    public GameObject multiplyRewardObj;
    public UILabel multiplyRewardLab;

    private List<ItemIconInfo> _rewardIcons;
    private ItemIconInfo _templateIcon;

    #endregion

    void Awake()
    {
        // If any serialized reference is missing, the method only logs (when debugging) and
        // returns, so the icon list and the template stay unset.
        if (difficultyBigLabel == null || difficultyLabel == null || starsList == null || rewardGrid == null
            || spCostLabel == null || commonRewardLabel == null || firstRewardLabel == null || starDesLabels == null
            || multiplyRewardObj == null || multiplyRewardLab == null)
        {
            if (Global.DEBUG) Debug.LogWarning("StoryLevelInfo bind error");
            return;
        }

        _rewardIcons = new List<ItemIconInfo>();
        // This list overload collects only the active ItemIconInfo components under the grid.
        rewardGrid.GetComponentsInChildren(_rewardIcons);
        // The first icon becomes the clone template, so the grid must hold at least one active
        // icon when Awake runs.
        _templateIcon = _rewardIcons[0];
    }

    public void UpdateStroyLevelInfo(int levelId, LevelDifficulty difficulty)
    {
        // update star
        for (int i = 0; i < starsList.Count; i++)
        {
            // All stars are reset to gray with no gradient first, so a reused panel does not keep
            // gold stars from an earlier level. Only the stars earned here are lit further down.
            // starDesLabels is indexed by the same i, so it needs at least as many entries as
            // starsList.
            starsList[i].spriteName = grayStarSpriteName;

            starDesLabels[i].applyGradient = false;
        }

        ConfigManager configMgr = Singleton<ConfigManager>.Instance;

        LevelDifficultyConfig levelDiffcultyConfig = configMgr.LevelDifficulty.GetLevelDifficutyConfig(levelId, (int)difficulty);

        string difLabelText = string.Empty;
        string difBigLabelText = string.Empty;
        switch (difficulty)
        {

            case LevelDifficulty.Normal:
                difLabelText = LanUtil.GetLanStr(3808);
                difBigLabelText = LanUtil.GetLanStr(3806);
                break;
            case LevelDifficulty.Elite:
                difLabelText = LanUtil.GetLanStr(3809);
                difBigLabelText = LanUtil.GetLanStr(3807);
                break;
            // Bleach uses the same two texts as Elite.
            case LevelDifficulty.Bleach:
                difLabelText = LanUtil.GetLanStr(3809);
                difBigLabelText = LanUtil.GetLanStr(3807);
                break;
        }
        difficultyBigLabel.text = difLabelText;
        difficultyLabel.text = difBigLabelText;

        spCostLabel.text = string.Format(LanUtil.GetLanStr(3805), levelDiffcultyConfig.Cost);

        MissionMgr missionMgr = Singleton<GameManager>.Instance.Mission;
        LevelState levelState = missionMgr.GetLevelState(levelId, difficulty);
        // Only a newly unlocked level shows first-clear rewards with counts. Every other state
        // shows the plain reward list.
        bool hasRevealItem = (levelState == LevelState.NewUnLocked);
        commonRewardLabel.gameObject.SetActive(!hasRevealItem);
        firstRewardLabel.gameObject.SetActive(hasRevealItem);

        int index = 0;
        // For example, with 3 first-clear items and 2 collected icons, indices 0 and 1 reuse
        // existing icons and index 2 clones the template.
        int max = (hasRevealItem ? levelDiffcultyConfig.FirstRevealItem.Length : levelDiffcultyConfig.RevealItem.Length);
        ItemIconInfo icon = null;
        for (; index < max; index++)
        {
            if (index < _rewardIcons.Count)
            {
                icon = _rewardIcons[index];
            }
            else
            {
                Transform trans = _templateIcon.transform;
                // The clone gets the template's position, rotation, parent and local scale, so the
                // grid lays it out like the original.
                icon = Object.Instantiate(_templateIcon, trans.position, trans.rotation) as ItemIconInfo;
                icon.transform.parent = trans.parent;
                icon.transform.localScale = trans.localScale;
                _rewardIcons.Add(icon);
            }
            if (hasRevealItem)
            {
                icon.IconType = ItemIconType.HasNum;
                icon.SetItem(levelDiffcultyConfig.FirstRevealItem[index].id, levelDiffcultyConfig.FirstRevealItem[index].count);
            }
            else
            {
                icon.IconType = ItemIconType.Simple;
                icon.SetItem(levelDiffcultyConfig.RevealItem[index]);
            }
            icon.gameObject.SetActive(true);
            icon.name = index.ToString();
        }

        // index continues from the number of items shown, so every extra icon is hidden. For
        // example, 5 icons and 3 items hide icons 3 and 4.
        max = _rewardIcons.Count;
        for (; index < max; index++)
        {
            _rewardIcons[index].gameObject.SetActive(false);
            _rewardIcons[index].name = index.ToString();
        }
        rewardGrid.Reposition();

        LevelConfig levelConfig = configMgr.Level.GetConfigById(levelId);
        CharacterConfig assistConfig = configMgr.Character.GetConfigById(levelConfig.AssistCharacter);
        EvaluateCondition[] evaluateCondition = levelDiffcultyConfig.EvaluateStar;
        int[] starString = configMgr.LevelSetting.GetConfigById(1).StarString;
        int desLabelRefID = 0;

        for (int i = 0; i < evaluateCondition.Length; i++)
        {
            // Condition types start at 1, so type 1 reads StarString[0], the text id for that kind
            // of condition. The condition's count then fills that text's placeholder.
            desLabelRefID = starString[evaluateCondition[i].type - 1];

            starDesLabels[i].text = string.Format(LanUtil.GetLanStr(desLabelRefID), evaluateCondition[i].count);
        }

        // change star color
        ClearanceInfo clearInfo = missionMgr.GetLevelClearInfo(levelId, difficulty);
        if (clearInfo != null)
        {
            List<int> stars = clearInfo.GetEvaluateStars();
            int count = evaluateCondition.Length;
            int star = 0;
            for (int i = 0; i < stars.Count; i++)
            {
                star = stars[i];
                // Each recorded star is an index into the condition list. Indices equal to or
                // above the condition count are skipped, so they never light a star.
                if (star >= count)
                {
                    continue;
                }
                starsList[star].spriteName = goldStarSpriteName;

                starDesLabels[star].applyGradient = true;
            }
        }

        // The multiplier banner is hidden for first-clear rewards or when the multiplier is 1.
        // Otherwise the multiplier value is formatted into its label.
        if (hasRevealItem || missionMgr.RewardMulitply == 1)
        {
            multiplyRewardObj.gameObject.SetActive(false);
        }
        else
        {
            multiplyRewardObj.gameObject.SetActive(true);
            multiplyRewardLab.text = string.Format(LanUtil.GetLanStr(101001), missionMgr.RewardMulitply);
        }
    }
}
