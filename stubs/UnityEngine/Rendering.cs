// Stand-in for Unity's rendering, audio, physics and animation types: they hold what is set on
// them and draw, play or simulate nothing.
using System;

namespace UnityEngine
{
    public enum TextureFormat { Alpha8 = 1, ARGB32 = 5, RGB24 = 3, RGBA32 = 4 }

    public class Camera : Behaviour
    {
        /// <summary>
        /// Returns the first Camera found, unlike Unity, which returns the first enabled camera
        /// tagged MainCamera.
        /// </summary>
        public static Camera main { get { return Object.FindObjectOfType<Camera>(); } }
        public int cullingMask { get; set; } = -1;
        /// <summary>
        /// This conversion and the two below return the point unchanged, unlike Unity, which
        /// projects it through the camera.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position) { return position; }
        public Vector3 ViewportToWorldPoint(Vector3 position) { return position; }
        public Vector3 WorldToViewportPoint(Vector3 position) { return position; }
    }

    public class Shader : Object
    {
        /// <summary>
        /// Always gives a new Shader with the given name, unlike Unity, which returns null for a
        /// shader it cannot find.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        public Shader shader { get; set; }
        public Texture mainTexture { get; set; }
        public Material() { }
        public Material(Material source) { name = source.name; shader = source.shader; mainTexture = source.mainTexture; }
    }
    public class Texture : Object { }
    public class Texture2D : Texture
    {
        public TextureFormat format { get; set; } = TextureFormat.RGBA32;
    }
    public class Renderer : Component
    {
        public string sortingLayerName { get; set; } = "Default";
        public int sortingOrder { get; set; }
    }
    public class Sprite : Object { }
    public class SpriteRenderer : Renderer
    {
        public Color color { get; set; } = Color.white;
        public Sprite sprite { get; set; }
    }
    public class ParticleSystem : Component
    {
        public float startSize { get; set; } = 1f;
        public float startSpeed { get; set; } = 5f;
        public float startRotation { get; set; }
    }
    public class ParticleSystemRenderer : Renderer { }
    public class AnimationClip : Object { }
    public class AnimationClipPair
    {
        public AnimationClip originalClip;
        public AnimationClip overrideClip;
    }
    public class RuntimeAnimatorController : Object { }
    public class AnimatorOverrideController : RuntimeAnimatorController
    {
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public AnimationClipPair[] clips { get; set; } = new AnimationClipPair[0];
        readonly System.Collections.Generic.Dictionary<string, AnimationClip> _overrides = new System.Collections.Generic.Dictionary<string, AnimationClip>();
        public AnimationClip this[string name]
        {
            get { AnimationClip clip; _overrides.TryGetValue(name, out clip); return clip; }
            set { _overrides[name] = value; }
        }
    }
    public struct AnimatorStateInfo
    {
        public int nameHash { get; internal set; }
    }
    public class Animator : Behaviour
    {
        readonly System.Collections.Generic.Dictionary<int, object> _parameters = new System.Collections.Generic.Dictionary<int, object>();
        int _state;
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public void SetBool(int id, bool value) { _parameters[id] = value; }
        public void SetInteger(int id, int value) { _parameters[id] = value; }
        /// <summary>
        /// The layer and normalizedTime are ignored here; only the state hash is kept, for
        /// GetCurrentAnimatorStateInfo.
        /// </summary>
        public void Play(int stateNameHash, int layer, float normalizedTime) { _state = stateNameHash; }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo { nameHash = _state }; }
        // a stable hash of the name (FNV-1a), the same in every run
        public static int StringToHash(string name)
        {
            uint hash = 2166136261;
            foreach (char c in name) { hash = (hash ^ c) * 16777619; }
            return (int)hash;
        }
    }
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
    }
    public class BoxCollider : Collider { }
    public class Collider2D : Behaviour { }
    public class BoxCollider2D : Collider2D
    {
        public Vector2 offset { get; set; }
        public Vector2 size { get; set; } = Vector2.one;
    }
    public class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }
        public float mass { get; set; } = 1f;
        public bool isKinematic { get; set; }
        public float gravityScale { get; set; } = 1f;
    }
    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
    }

    /// <summary>No physics is simulated: casts hit nothing.</summary>
    public static class Physics2D
    {
        public static int BoxCastNonAlloc(Vector2 origin, Vector2 size, float angle, Vector2 direction, RaycastHit2D[] results, float distance, int layerMask) { return 0; }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
    }

    public struct LayerMask
    {
        int _mask;
        public static implicit operator int(LayerMask mask) { return mask._mask; }
        public static implicit operator LayerMask(int intVal) { return new LayerMask { _mask = intVal }; }
        static readonly System.Collections.Generic.List<string> _layers = new System.Collections.Generic.List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
        public static int NameToLayer(string layerName)
        {
            // An unknown name is added as a new layer and its index is returned, unlike Unity,
            // which returns -1.
            int i = _layers.IndexOf(layerName);
            if (i < 0) { _layers.Add(layerName); i = _layers.Count - 1; }
            return i;
        }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawSphere(Vector3 center, float radius) { }
    }
}

namespace UnityEngine.Profiling
{
    /// <summary>Memory figures of the running process.</summary>
    public static class Profiler
    {
        public static long GetMonoUsedSizeLong() { return GC.GetTotalMemory(false); }
        public static long GetMonoHeapSizeLong() { return GC.GetGCMemoryInfo().HeapSizeBytes; }
        public static long GetTotalAllocatedMemoryLong() { return Environment.WorkingSet; }
        public static long GetTotalReservedMemoryLong() { return Environment.WorkingSet; }
    }
}
