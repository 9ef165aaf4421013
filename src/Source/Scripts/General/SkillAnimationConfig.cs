/*
 * Holds serialized per-skill animation settings and maps skill slots and phases to animator state
 * names. GetConfig scans the list linearly for a matching id and falls back to a shared default
 * with no phases. GetSkillAnimatorState turns a 1-based slot and phase into a name from a fixed
 * table. Every slot and phase lookup is 1-based; when out of range it returns a default value or
 * an empty string and warns in debug builds.
 */
using System.Collections.Generic;
using UnityEngine;

public class SkillAnimationConfig : Singleton<SkillAnimationConfig>
{
#pragma warning disable 0649
    [SerializeField] private List<AnimationConfig> _skillAnimations;
#pragma warning restore 0649

    public const int MAX_SKILL_ANIM_SLOT = 8;

    public const int MAX_SKILL_PHASE = 2;

    /// <summary>
    /// A format with two arguments; for example, string.Format(SKILL_ORIGINAL_CLIP, 3, 2) gives
    /// "Skill3_p2".
    /// </summary>
    public const string SKILL_ORIGINAL_CLIP = "Skill{0}_p{1}";

    public List<AnimationConfig> SkillAnimations => _skillAnimations;

    /// <summary>
    /// Returned whenever a lookup fails; its empty phase array makes SkillPhaseCount 0 and puts
    /// every GetPhaseConfig call out of range.
    /// </summary>
    private AnimationConfig _defaultAnimation = new AnimationConfig ()
    {
        id = 0,
        phases = new PhaseConfig[0],
        previewPos = SkillPreviewSpawnPos.Middle,
    };

    public AnimationConfig GetConfig(int id)
    {
        if (_skillAnimations == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("Skill animation config is null!");
            }
            return _defaultAnimation;
        }

        for (var i = 0; i < _skillAnimations.Count; i++)
        {
            var info = _skillAnimations[i];
            if (info.id == id)
            {
                return info;
            }
        }

        if (Global.DEBUG)
        {
            Debug.LogWarning("Failed to find skill animation config for: " + id);
        }

        return _defaultAnimation;
    }
    
    
    /// <summary>
    /// Holds one entry per slot in slot order, each with the state names for phase 1 and phase 2.
    /// Its length must stay at MAX_SKILL_ANIM_SLOT, because GetSkillAnimatorState bounds the index
    /// by that constant.
    /// </summary>
    private static readonly SkillAnimatorState[] skillAnimatorStateConfig = new SkillAnimatorState[]
            {
                new SkillAnimatorState(new string[] { "Skill Attack.Skill 1", "Skill Attack.Skill 1 Phase 2" }),
                new SkillAnimatorState(new string[] { "Skill Attack.Skill 2", "Skill Attack.Skill 2 Phase 2" }),
                new SkillAnimatorState(new string[] { "Skill Attack.Skill 3", "Skill Attack.Skill 3 Phase 2" }),
                new SkillAnimatorState(new string[] { "Skill Attack.Skill 4", "Skill Attack.Skill 4 Phase 2" }),
                new SkillAnimatorState(new string[] { "Skill Attack.Skill 5", "Skill Attack.Skill 5 Phase 2" }),
                new SkillAnimatorState(new string[] { "Skill Attack.Skill 6", "Skill Attack.Skill 6 Phase 2" }),
                new SkillAnimatorState(new string[] { "Skill Attack.Skill 7", "Skill Attack.Skill 7 Phase 2" }),
                new SkillAnimatorState(new string[] { "Skill Attack.Skill 8", "Skill Attack.Skill 8 Phase 2" }),
            };

    public static string GetSkillAnimatorState(int skillSlot, int phase)
    {
        // For example, slot 3 and phase 2 give index 2 and then "Skill Attack.Skill 3 Phase 2";
        // slot 0 or slot 9 returns an empty string.
        var index = skillSlot - 1;
        if (index < 0 || index >= MAX_SKILL_ANIM_SLOT)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarningFormat("Invalid skill slot {0}", skillSlot);
            }
            return string.Empty;
        }

        return skillAnimatorStateConfig[index].GetPhaseAnimatorState(phase);
    }

    [System.Serializable]
    public struct AnimationConfig
    {
        public int id;

        public PhaseConfig[] phases;

        public int SkillPhaseCount
        {
            // Throws when phases is null, as in a default(AnimationConfig).
            get { return phases.Length; }
        }
        
        public float loopPlaybackDelay;

        public SkillPreviewSpawnPos previewPos;

        public PhaseConfig GetPhaseConfig(int phase)
        {
            var index = phase - 1;
            if (index < 0 || index >= phases.Length)
            {
                if (Global.DEBUG)
                {
                    // The logged value is the 0-based index, one less than the phase that was
                    // passed in.
                    Debug.LogWarningFormat("Invalid phase {0}", index);
                }
                // Yields a PhaseConfig with every field zero and a null animation string.
                return default(PhaseConfig);
            }

            return phases[index];
        }
    }

    public struct SkillAnimatorState
    {
        private string[] _animatorStates;

        public SkillAnimatorState(string[] animatorStates)
        {
            _animatorStates = animatorStates;
        }

        public string GetPhaseAnimatorState(int phase)
        {
            var index = phase - 1;
            if (index < 0 || index >= _animatorStates.Length)
            {
                if (Global.DEBUG)
                {
                    Debug.LogWarningFormat("Invalid phase {0}", index);
                }
                return string.Empty;
            }

            return _animatorStates[index];
        }
    }

    [System.Serializable]
    public struct PhaseConfig
    {
        public SkillPhaseFinishCondition condition;

        public float conditionParm1;

        public float conditionParm2;

        public string animation;
    }
}
