// Stand-in for the Unity engine: small engine types the game's scripts use (touches, layers, drawing aids,
// device and quality settings). They keep what is set on them; nothing is drawn. The engine itself is not rebuilt.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>One finger on the screen, as Input.GetTouch gives it.</summary>
    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
    }

    public struct LayerMask
    {
        /// <summary>The engine's built-in layers and the project's: mapBackground is 8, the layer that the game's
        /// scripts cast their map rays on (1 << 8). Another project layer gets the next number that the scripts do
        /// not use by number (they use 9 for units, 17 for walls, 18 kept out of picking) the first time it is asked for.</summary>
        private static readonly Dictionary<string, int> s_Layers = new Dictionary<string, int>
        {
            { "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 }, { "mapBackground", 8 }
        };
        private static readonly int[] s_ByNumber = { 8, 9, 17, 18 };
        private static int s_Next = 10;

        private int m_Mask;

        public int value { get { return m_Mask; } set { m_Mask = value; } }

        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
        public static implicit operator LayerMask(int intVal) { return new LayerMask { m_Mask = intVal }; }

        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return -1;
            int layer;
            if (!s_Layers.TryGetValue(layerName, out layer))
            {
                while (System.Array.IndexOf(s_ByNumber, s_Next) >= 0) s_Next++;
                if (s_Next > 31) return -1;
                s_Layers[layerName] = layer = s_Next++;
            }
            return layer;
        }

        public static string LayerToName(int layer)
        {
            foreach (var kv in s_Layers) if (kv.Value == layer) return kv.Key;
            return "";
        }
    }

    /// <summary>Scene-view drawing aids: only the colour and matrix set are kept.</summary>
    public sealed class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;

        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    /// <summary>The immediate-mode GUI: nothing is shown, so no button is ever pressed.</summary>
    public class GUI
    {
        public static bool Button(Rect position, string text) { return false; }
    }

    public sealed class Profiler
    {
        public static bool enabled { get; set; }
    }

    public sealed class StaticBatchingUtility
    {
        /// <summary>Merges meshes for drawing in the engine; here there are no meshes to merge.</summary>
        public static void Combine(GameObject[] gos, GameObject staticBatchRoot) { }
        public static void Combine(GameObject staticBatchRoot) { }
    }

    /// <summary>The old on-screen keyboard of phones.</summary>
    public sealed class iPhoneKeyboard
    {
        public static bool hideInput { get; set; }
    }

    public sealed class Handheld
    {
        /// <summary>Drops the device's compiled shaders; there are none here.</summary>
        public static void ClearShaderCache() { }
    }

    /// <summary>The cache of downloaded asset bundles. It is always ready; cleaning it forgets nothing here,
    /// since bundles are not kept between runs.</summary>
    public sealed class Caching
    {
        public static bool ready { get { return true; } }
        public static bool CleanCache() { return true; }
    }

    public sealed class QualitySettings
    {
        public static int antiAliasing { get; set; }
    }

    public sealed class LightmapData
    {
        public Texture2D lightmapFar { get; set; }
        public Texture2D lightmapNear { get; set; }
    }

    public sealed class LightmapSettings
    {
        private static LightmapData[] s_Lightmaps = new LightmapData[0];

        public static LightmapData[] lightmaps { get { return s_Lightmaps; } set { s_Lightmaps = value ?? new LightmapData[0]; } }
        public static LightmapsMode lightmapsMode { get; set; }
        public static ColorSpace bakedColorSpace { get; set; }
    }

    public sealed class Canvas : Behaviour
    {
        public int sortingOrder { get; set; }
    }
}
