/// <summary>
/// Groups name strings under SortingLayers and Tag so every user shares one spelling. When a value
/// is passed to Unity as a tag or sorting-layer name, it must exactly match a name defined in the
/// project. Because these are const, each string is copied into its callers at compile time. PLAYER
/// and ENEMY appear in both classes with the same text, so code has to pick the class that fits its
/// use.
/// </summary>
public static class SortingLayers {
    public const string ACTOR_BACK = "ActorBack";
    public const string ENEMY = "Enemy";
    public const string PLAYER = "Player";
    public const string ACTOR_FRONT = "ActorFront";
    public const string EFFECT_FRONT = "EffectFront";
}

public static class Tag {
    public const string GAME_MANAGER = "GameManager";
    public const string MAIN_RESOURCE_CONFIG = "MainResourceConfig";
    public const string BATTLE_RESOURCE_CONFIG = "BattleResourceConfig";
    public const string ATTACK_COLLIDER = "AttackCollider";
    public const string HURT_COLLIDER = "HurtCollider";
    public const string ROOT_MOTION = "RootMotion";
    public const string BOSS_HP_BAR = "BossHpBar";
    public const string PLAYER = "Player";
    public const string ENEMY = "Enemy";
    public const string ATTACK_EFFECT_NODE = "EffectNode";
    public const string ACTOR_ATTACH_NODE = "AttachNode";
    public const string MISSILE_NODE = "MissileNode";
    public const string PLAYER_SPAWN_POINT = "PlayerSpawnPoint";
    public const string BattleZoneCollider = "BattleZoneCollider";
    public const string UI_ROOT = "UIRoot";
    public const string UI_NO_HIDE = "UINoHide";
    public const string UI_CAMERA = "UICamera";
    public const string INTERACT_NODE = "InteractNode";
    public const string SCENE_ROOT = "SceneRoot";
    public const string GLOBAL_UI_ROOT = "GlobalUIRoot";
}
