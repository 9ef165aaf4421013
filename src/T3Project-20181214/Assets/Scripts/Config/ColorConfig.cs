/*
 * Maps integer color ids to entries of a serialized Color array held by a singleton component.
 * Every lookup goes through GetColor(int), which returns black when the array is missing or the id
 * is out of range. The constants and ColorType name fixed indices into that array. The stage and
 * item helpers turn a quality value into an index by adding an offset.
 */
using UnityEngine;

public class ColorConfig : Singleton<ColorConfig>
{
    public const int DEFAULT_COLOR = 0;
    public const int ENOUGH_COLOR = 13;
    public const int NOT_ENOUGH_COLOR = 14;
    public const int MAX_TRAINING_GREEN = 24;
    public const int RECOMMEND_DROP_COLOR = 35;
    public const int STAGE_COLOR_START = 36;
    public const int VIP_ENABLE_COLOR = 56;
    public const int VIP_DISABLE_COLOR = 57;
    public const int COMMON_LOGIN_REWARD_COLOR = 58;
    public const int SPECIAL_LOGIN_REWARD_COLOR = 59;
    public const int SELF_CHAT_BACK_COLOR = 60;
    public const int SYSTEM_CHAT_BACK_COLOR = 61;
    public const int OTHER_CHAT_BACK_COLOR = 23;
    public const int DEAD_HEAD_COLOR = 30;
    public const int SOUL_RESONANCE_RED = 62;
    public const int SOUL_RESONANCE_BLUE = 63;
    public const int SOUL_RESONANCE_GREEN = 64;
    public const int SOUL_RESONANCE_BROWN = 65;
    public const int RANK_OTHER_COLOR = 66;
    public const int RANK_SELF_COLOR = 67;

    /// <summary>够用/不够用的颜色</summary>
    public enum ColorType
    {
        /// <summary>
        /// The enum values are the array indices themselves, so GetColor(ColorType) casts back to
        /// int and reads index 13 or 14 directly.
        /// </summary>
        CanUse = ENOUGH_COLOR,
        CanNotUse = NOT_ENOUGH_COLOR,
    }

    /// <summary>
    /// Indexed by color id; every constant above must be below its length, or lookups fall back to
    /// black.
    /// </summary>
    public Color[] colorConfigs;

    protected override void Awake()
    {
        base.Awake();
        // The warning appears only when Global.DEBUG is set; a null array is still tolerated
        // later, at lookup time.
        if (colorConfigs == null && Global.DEBUG)
        {
            Debug.LogWarning("Color configs is null.");
        }
    }

    public Color GetColor(int colorId)
    {
        if (colorConfigs == null)
        {
            return Color.black;
        }

        // Rejects negative ids and ids past the end, e.g. id 70 with a 68-entry array.
        if (colorId < 0 || colorId >= colorConfigs.Length)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("Invalid Color id. " + colorId);
            }
            return Color.black;
        }

        return colorConfigs[colorId];
    }

    public Color GetColor(ColorType type)
    {
        return GetColor((int)type);
    }

    public Color GetStageColor(int quality)
    {
        // Offset from STAGE_COLOR_START: quality 3 reads index 39.
        return GetColor(STAGE_COLOR_START + quality);
    }

    public Color GetItemColor(int quality)
    {
        // Quality 2 reads index 9.
        return GetColor(quality + 7);
    }

    public Color GetEnabledColor()
    {
        return GetColor(ENOUGH_COLOR);
    }

    public Color GetDisabledColor()
    {
        return GetColor(NOT_ENOUGH_COLOR);
    }
}
