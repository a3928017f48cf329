// Stand-in for the Unity engine's built-in components and assets the scripts use: Collider (a box
// whose world bounds follow its transform), Renderer and Material (colour and texture offsets kept,
// nothing drawn), Camera, Animation with named clips, audio (nothing is heard), ParticleEmitter,
// GUIText, TextAsset and textures.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        public Vector3 center;
        /// <summary>
        /// Every collider here is a box given by center and size. In Unity those fields belong to
        /// BoxCollider, and the Collider base class has no center or size of its own.
        /// </summary>
        public Vector3 size = Vector3.one;
        public bool enabled = true;

        /// <summary>The world box; empty for a disabled collider or an inactive object.</summary>
        public Bounds bounds
        {
            get
            {
                if (!enabled || !gameObject.active) return new Bounds(Vector3.zero, Vector3.zero);
                Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), max = -min;
                for (int i = 0; i < 8; i++)
                {
                    Vector3 corner = center + Vector3.Scale(size * 0.5f, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1));
                    Vector3 p = transform.TransformPoint(corner);
                    min = new Vector3(Mathf.Min(min.x, p.x), Mathf.Min(min.y, p.y), Mathf.Min(min.z, p.z));
                    max = new Vector3(Mathf.Max(max.x, p.x), Mathf.Max(max.y, p.y), Mathf.Max(max.z, p.z));
                }
                return new Bounds((min + max) * 0.5f, max - min);
            }
        }
    }

    public class Material : Object
    {
        public Color color = Color.white;
        readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
        readonly Dictionary<string, Vector2> scales = new Dictionary<string, Vector2>();

        public Material() { }
        public Material(Material source)
        {
            name = source.name;
            color = source.color;
            foreach (var p in source.offsets) offsets[p.Key] = p.Value;
            foreach (var p in source.scales) scales[p.Key] = p.Value;
        }

        public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
        public void SetTextureOffset(string propertyName, Vector2 offset) { offsets[propertyName] = offset; }
        public Vector2 GetTextureOffset(string propertyName) { Vector2 v; return offsets.TryGetValue(propertyName, out v) ? v : Vector2.zero; }
        public void SetTextureScale(string propertyName, Vector2 scale) { scales[propertyName] = scale; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial = new Material();
        bool ownMaterial;

        /// <summary>The renderer's own copy of its material, made on first use.</summary>
        public Material material
        {
            get
            {
                if (!ownMaterial) { sharedMaterial = new Material(sharedMaterial); ownMaterial = true; }
                return sharedMaterial;
            }
            set { sharedMaterial = value; ownMaterial = true; }
        }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;

        public static Camera mainCamera
        {
            get
            {
                GameObject tagged = GameObject.FindGameObjectWithTag("MainCamera");
                // When no object is tagged MainCamera, this falls back to the first camera found.
                // Unity's Camera.main gives null in that case.
                return tagged != null ? tagged.GetComponent<Camera>() : (Camera)Object.FindObjectOfType(typeof(Camera));
            }
        }

        public static Camera main { get { return mainCamera; } }

        /// <summary>A perspective projection on the 800 x 480 screen; z is the distance ahead.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float f = Screen.height * 0.5f / Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            if (Mathf.Abs(local.z) < 1e-5f) return new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0);
            return new Vector3(Screen.width * 0.5f + local.x * f / local.z, Screen.height * 0.5f + local.y * f / local.z, local.z);
        }
    }

    public class AnimationClip : Object
    {
        public float length = 1f;
        public AnimationClip() { }
        public AnimationClip(string name, float length) { this.name = name; this.length = length; }
    }

    public class AnimationState
    {
        public AnimationClip clip;
        public float speed = 1f;
    }

    public class Animation : Behaviour
    {
        public AnimationClip clip;
        public List<AnimationClip> clips = new List<AnimationClip>();
        readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        string playing;

        public void AddClip(AnimationClip clip, string name)
        {
            clip.name = name;
            clips.Add(clip);
            if (this.clip == null) this.clip = clip;
        }

        public AnimationState this[string name]
        {
            get
            {
                AnimationState state;
                if (!states.TryGetValue(name, out state))
                {
                    AnimationClip found = clips.Find(c => c.name == name);
                    if (found == null) return null;
                    states[name] = state = new AnimationState { clip = found };
                }
                return state;
            }
        }

        public bool Play(string animation)
        {
            if (this[animation] == null) return false;
            playing = animation;
            clip = this[animation].clip;
            return true;
        }

        /// <summary>
        /// A cross-fade here switches to the clip at once, with no blend, and the fade length is
        /// ignored. Unity blends from the old clip to the new one over the fade length.
        /// </summary>
        public void CrossFade(string animation) { Play(animation); }
        public void CrossFade(string animation, float fadeLength) { Play(animation); }
        public void Stop() { playing = null; }
    }

    public class AudioClip : Object
    {
        public float length;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying stays true until Stop is called, even for a clip that does not loop. In Unity
        /// it turns false on its own when such a clip reaches its end.
        /// </summary>
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
    }

    public class ParticleEmitter : Component
    {
        public bool emit;
    }

    public class GUIText : Behaviour
    {
        public string text = "";
        public Material material = new Material();
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public class Texture : Object { }
    public class Texture2D : Texture { }

    public static class GUI
    {
        public static Color color = Color.white;
        public static int depth;
        public static void DrawTexture(Rect position, Texture image) { }
        public static void Label(Rect position, string text) { }
    }

    public static class RenderSettings
    {
        public static bool fog = true;
    }
}
