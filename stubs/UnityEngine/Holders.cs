// Stand-in for the Unity engine (UnityEngine): assets, rendering, audio, GUI, GL, Screen, Input and attributes.
// These are plain data holders: calls succeed and draw or play nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    // ---------------- attributes ----------------
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        internal Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }
    public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public abstract class PropertyAttribute : Attribute { }
    public sealed class RangeAttribute : PropertyAttribute { public RangeAttribute(float min, float max) { } }

    // ---------------- enums ----------------
    public enum TextAnchor { UpperLeft = 0 }
    public enum TouchScreenKeyboardType { Default = 0 }
    public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

    // ---------------- assets ----------------
    public class ScriptableObject : Object
    {
        protected ScriptableObject() { }
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type type) => (ScriptableObject)Activator.CreateInstance(type, true);
    }

    public class Texture : Object
    {
        internal int m_Width, m_Height;
        public virtual int width { get => m_Width; set => m_Width = value; }
        public virtual int height { get => m_Height; set => m_Height = value; }
    }

    public class Texture2D : Texture
    {
        internal Texture2D() { }
        public Texture2D(int width, int height) { m_Width = width; m_Height = height; }
        /// <summary>A PNG's header gives the size.</summary>
        public bool LoadImage(byte[] data)
        {
            // Unlike Unity, which decodes a PNG or JPG image and returns false for data it can't
            // read, this stub takes only the width and height from a PNG header and returns true
            // for any non-empty array; other formats keep the texture's old size.
            if (data != null && data.Length >= 24 && data[0] == 0x89 && data[1] == (byte)'P' && data[2] == (byte)'N' && data[3] == (byte)'G')
            {
                m_Width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
                m_Height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
            }
            return data != null && data.Length > 0;
        }
    }

    public class Sprite : Object
    {
        public Sprite() { }
        public Texture2D texture { get; internal set; }
        public Rect rect { get; internal set; }
        public Vector2 pivot { get; internal set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) =>
            new Sprite { texture = texture, rect = rect, pivot = pivot, name = texture != null ? texture.name : "" };
    }

    public class Shader : Object
    {
        internal Shader() { }
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        internal Material() { }
        public Material(string contents) { }
        public Material(Shader shader) { }
        public Texture mainTexture { get; set; }
        public bool SetPass(int pass) => true;
    }

    public class Mesh : Object
    {
        public Mesh() { }
    }

    public class AudioClip : Object
    {
        internal AudioClip() { }
    }

    public class AnimationClip : Object
    {
        public AnimationClip() { }
        public float length { get; set; } = 1f;
    }

    public class GUISkin : ScriptableObject
    {
        public GUIStyle box { get; set; } = new GUIStyle();
    }

    // ---------------- components ----------------
    public class Renderer : Component
    {
        public string sortingLayerName { get; set; } = "Default";
        public int sortingOrder { get; set; }
    }
    public class MeshRenderer : Renderer { }
    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
    }
    public class TrailRenderer : Renderer
    {
        public float time { get; set; } = 5f;
    }

    public class Camera : Behaviour
    {
        internal float orthographicSize { get; set; } = 5f;
        internal float aspect => (float)Screen.width / Screen.height;

        /// <summary>An orthographic mapping of the camera's view box onto the screen (the same for both projections).</summary>
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            float hh = orthographicSize, hw = hh * aspect;
            return new Vector3((l.x / hw + 1f) * 0.5f * Screen.width, (l.y / hh + 1f) * 0.5f * Screen.height, l.z);
        }
        internal Vector3 ScreenToWorldPoint(Vector3 s)
        {
            float hh = orthographicSize, hw = hh * aspect;
            var l = new Vector3((s.x / Screen.width * 2f - 1f) * hw, (s.y / Screen.height * 2f - 1f) * hh, s.z);
            return transform.position + transform.rotation * l;
        }
    }

    public class Canvas : Behaviour
    {
        public bool overrideSorting { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public int sortingOrder { get; set; }
        public Camera worldCamera { get; set; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public void Play() { }
        public void Stop() { }
        public void PlayOneShot(AudioClip clip) { }
    }

    public sealed class AnimationState
    {
        internal AnimationClip clip;
        public float length => clip != null ? clip.length : 0f;
        public float speed { get; set; } = 1f;
        public float time { get; set; }
    }

    /// <summary>Legacy animation: states by clip name; plays nothing.</summary>
    public class Animation : Behaviour
    {
        readonly Dictionary<string, AnimationState> m_States = new Dictionary<string, AnimationState>();
        public AnimationState this[string name]
        {
            get
            {
                // Unlike Unity, which gives null for a name that has no clip, this stub makes a
                // state on first use for any non-null name, with a new clip of length 1 s, so a
                // lookup never fails.
                if (name == null) return null;
                if (!m_States.TryGetValue(name, out var s))
                    m_States[name] = s = new AnimationState { clip = new AnimationClip { name = name } };
                return s;
            }
        }
        public void CrossFade(string animation, float fadeLength) { _ = this[animation]; }
    }

    // ---------------- GUI / GL ----------------
    public class GUIStyle
    {
        public GUIStyle() { }
        public TextAnchor alignment { get; set; }
    }
    public sealed class GUILayoutOption { }

    public static class GUI
    {
        static GUISkin s_Skin;
        public static GUISkin skin { get => s_Skin ??= ScriptableObject.CreateInstance<GUISkin>(); set => s_Skin = value; }
        public static int depth { get; set; }
        public static bool Button(Rect position, string text) => Pressed(text);
        public static string TextArea(Rect position, string text) { Show(text); return text; }

        /// <summary>Host: the texts of the labels, boxes, text areas and buttons drawn in this frame's OnGUI.</summary>
        public static readonly List<string> Shown = new List<string>();
        static int s_ShownFrame = -1;
        static readonly List<string> s_Clicks = new List<string>();
        /// <summary>Host: clicks the button with this text; the next Button drawn with it returns true, once.</summary>
        public static void Click(string text) => s_Clicks.Add(text);
        internal static void Show(string text)
        {
            if (s_ShownFrame != Time.frameCount) { Shown.Clear(); s_ShownFrame = Time.frameCount; }
            Shown.Add(text);
        }
        internal static bool Pressed(string text) { Show(text); return s_Clicks.Remove(text); }
        internal static void Reset() { s_Clicks.Clear(); Shown.Clear(); }
        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, bool alwaysShowHorizontal, bool alwaysShowVertical) => scrollPosition;
        public static void EndScrollView() { }
    }

    public static class GUILayout
    {
        public static void BeginArea(Rect screenRect, GUIStyle style) { }
        public static void EndArea() { }
        public static void Label(string text, params GUILayoutOption[] options) => GUI.Show(text);
        public static bool Button(string text, params GUILayoutOption[] options) => GUI.Pressed(text);
    }

    public static class GL
    {
        public const int LINES = 1;
        public static void Begin(int mode) { }
        public static void End() { }
        public static void Color(Color c) { }
        public static void Vertex3(float x, float y, float z) { }
        public static void PushMatrix() { }
        public static void PopMatrix() { }
        public static void LoadOrtho() { }
    }

    public static class Profiler
    {
        /// <summary>
        /// Unity reports the object's real native memory; this stub only estimates it, as 4 bytes
        /// per pixel of a texture, and gives 0 for every other object.
        /// </summary>
        public static int GetRuntimeMemorySize(Object o) => o is Texture t ? Math.Max(0, t.width * t.height * 4) : 0;
    }

    // ---------------- Screen / Input / layers ----------------
    public static class Screen
    {
        public static int width { get; set; } = 640;
        public static int height { get; set; } = 1136;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
        /// <summary>
        /// In Unity, Screen.width and Screen.height are read-only and SetResolution does not change
        /// them at once; here both are plain settable values that SetResolution writes immediately.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen) { Screen.width = width; Screen.height = height; }
    }

    public enum KeyCode
    {
        Escape = 27, Home = 278, Menu = 319, Mouse0 = 323
    }

    /// <summary>Keys and mouse buttons are state the host sets (SetKey, SetMouseButton); "Down" lasts one frame.</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>(), s_Down = new HashSet<KeyCode>();

        public static bool GetKey(KeyCode key) => s_Held.Contains(key);
        internal static bool GetKeyDown(KeyCode key) => s_Down.Contains(key);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);

        /// <summary>Host: press (true) or release (false) a key; a press shows as GetKeyDown during the next frame.</summary>
        public static void SetKey(KeyCode key, bool down)
        {
            if (down && s_Held.Add(key)) s_Down.Add(key);
            else if (!down) s_Held.Remove(key);
        }
        /// <summary>Host: press or release mouse button 0..6.</summary>
        public static void SetMouseButton(int button, bool down) => SetKey(KeyCode.Mouse0 + button, down);

        internal static void EndFrame() { s_Down.Clear(); }
        internal static void Reset() { s_Held.Clear(); EndFrame(); GUI.Reset(); }
    }

    public struct LayerMask
    {
        static readonly List<string> s_Names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };
        /// <summary>Built-in layers by their Unity numbers; any other name gets the next free number from 8 on.</summary>
        public static int NameToLayer(string layerName)
        {
            int i = s_Names.IndexOf(layerName);
            if (i >= 0 && layerName.Length > 0) return i;
            // Unity returns -1 for any layer name not set up in the project; this stub instead
            // gives an unknown non-empty name the next free number, and returns -1 only once 32
            // layers exist or the name is empty.
            if (s_Names.Count >= 32 || string.IsNullOrEmpty(layerName)) return -1;
            s_Names.Add(layerName);
            return s_Names.Count - 1;
        }
    }
}
