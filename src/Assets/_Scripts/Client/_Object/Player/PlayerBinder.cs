/*
 * Attaches a pooled overhead title to this object's character and returns it when the object is
 * disabled. SetCharacter and SetCharacterEx pick the main scene or battle scene HUD root. That
 * root supplies the title object, which is read as a PlayerHeadPanel or a BattlePlayerHeadPanel.
 * The panel is then told to follow this transform at tittleOffset. OnDisable hands the title back
 * to the root matching the stored binder type.
 */
using UnityEngine;

/// <summary>
/// 绑定角色头顶标题
/// </summary>
public class PlayerBinder : MonoBehaviour
{

    /// <summary>
    /// 头顶标题偏移
    /// </summary>
    public Vector3 tittleOffset;

    /// <summary>
    /// 角色ID
    /// </summary>
    public int characterId;

    public enum BinderType
    {
        MainScene,
        BattleScene
    }

    private GameObject _tittle;
    private HeadPanel _headPanel;
    private BinderType _binderType;

    public void SetCharacter(Camp type, int depth, long playerId = 0L, CharacterSyncInfo character = null)
    {
        BindPlayerHud(type, BinderType.MainScene, playerId, character, depth);
    }

    /// <summary>
    /// Battle scene bindings are always shown as Enemy.
    /// </summary>
    public void SetCharacterEx(int depth, long playerId = 0L, CharacterSyncInfo character = null)
    {
        BindPlayerHud(Camp.Enemy, BinderType.BattleScene, playerId, character, depth);
    }

    private void OnDisable()
    {
        ReleasePlayerHud();
    }

    private void ReleasePlayerHud()
    {
        if (_tittle != null)
        {
            // Stops the panel following this transform before the title goes back to the root.
            _headPanel.ReleaseFollowTarget();

            if (_binderType == BinderType.MainScene)
            {
                MainSceneHUDRoot mainSceneRoot = SceneSingleton<MainSceneHUDRoot>.Instance;
                if (mainSceneRoot != null)
                {
                    mainSceneRoot.ReleasePlayerTittle(_tittle);
                }
            }
            else
            {
                BattleSceneHUDRoot battleSceneRoot = SceneSingleton<BattleSceneHUDRoot>.Instance;
                if (battleSceneRoot != null)
                {
                    battleSceneRoot.ReleasePlayerTittle(_tittle);
                }
            }

            // Cleared so the next bind fetches a fresh title.
            _tittle = null;
            _headPanel = null;
        }
    }

    /// <summary>
    /// A title already held is reused and only its info is updated; a new one is requested only
    /// when none is held. If the root is missing or returns none, the method logs in debug builds
    /// and leaves the character without a title.
    /// </summary>
    private void BindPlayerHud(Camp type, BinderType binderType, long playerId, CharacterSyncInfo character, int depth)
    {
        _binderType = binderType;

        if (_tittle == null)
        {
            if (_binderType == BinderType.MainScene)
            {
                MainSceneHUDRoot mainSceneRoot = SceneSingleton<MainSceneHUDRoot>.Instance;
                if (mainSceneRoot != null)
                {
                    _tittle = mainSceneRoot.GetPlayerTittle();
                }
                if (_tittle != null)
                {
                    _headPanel = _tittle.GetComponent<PlayerHeadPanel>();
                }
            }
            else
            {
                BattleSceneHUDRoot battleSceneRoot = SceneSingleton<BattleSceneHUDRoot>.Instance;
                if (battleSceneRoot != null)
                {
                    _tittle = battleSceneRoot.GetPlayerTittle();
                }
                if (_tittle != null)
                {
                    _headPanel = _tittle.GetComponent<BattlePlayerHeadPanel>();
                }
            }

            if (_tittle == null)
            {
                if (Global.DEBUG)
                {
                    Debug.LogWarning("player tittle is null!");
                }
                return;
            }
        }

        // characterId and tittleOffset come from this component's inspector fields, not from the
        // caller.
        _headPanel.SetPlayerInfo(type, playerId, character, characterId, transform, tittleOffset, depth);
    }

    /// <summary>
    /// Editor only: marks where the title will sit relative to the character.
    /// </summary>
    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.blue;
        Gizmos.DrawSphere(transform.position + tittleOffset, 0.1f);
    }
}
