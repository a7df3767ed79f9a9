// Stand-in for the Unity engine (UnityEngine.Material, Shader): materials keep the shader and the property
// values set on them and give them back; nothing is drawn. The engine itself is not rebuilt.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        private static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();

        private Shader(string shaderName) { name = shaderName; }

        /// <summary>The shader of that name: one object per name, as the engine's built-in and project shaders are.</summary>
        public static Shader Find(string name)
        {
            if (name == null) return null;
            Shader s;
            if (!s_Shaders.TryGetValue(name, out s) || s == null)
                s_Shaders[name] = s = new Shader(name);
            return s;
        }
    }

    public class Material : Object
    {
        private Shader m_Shader;
        // Each change replaces the table instead of writing into it, so a copy made by Instantiate
        // (a plain member copy) never shares a change with its original.
        private Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
        private Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        private Dictionary<string, Vector4> m_Vectors = new Dictionary<string, Vector4>();
        private Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();

        /// <summary>A blank material: what stands for a material that was art (Resources gives these).</summary>
        public Material() : this(Shader.Find("Diffuse")) { }

        public Material(Shader shader) { m_Shader = shader; name = ""; }

        /// <summary>A copy of the source: its shader, name and every property value.</summary>
        public Material(Material source)
        {
            if (source == null) throw new System.ArgumentNullException("source");
            m_Shader = source.m_Shader;
            name = source.name;
            m_Colors = new Dictionary<string, Color>(source.m_Colors);
            m_Floats = new Dictionary<string, float>(source.m_Floats);
            m_Vectors = new Dictionary<string, Vector4>(source.m_Vectors);
            m_Textures = new Dictionary<string, Texture>(source.m_Textures);
        }

        public Shader shader { get { return m_Shader; } set { m_Shader = value; } }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

        public bool HasProperty(string propertyName)
        {
            return m_Colors.ContainsKey(propertyName) || m_Floats.ContainsKey(propertyName) || m_Vectors.ContainsKey(propertyName) || m_Textures.ContainsKey(propertyName);
        }

        public void SetColor(string propertyName, Color color) { m_Colors = new Dictionary<string, Color>(m_Colors) { [propertyName] = color }; }
        /// <summary>An unset colour reads as clear black, except _Color, which a new material has white.</summary>
        public Color GetColor(string propertyName)
        {
            Color c;
            if (m_Colors.TryGetValue(propertyName, out c)) return c;
            return propertyName == "_Color" ? Color.white : Color.clear;
        }

        public void SetFloat(string propertyName, float value) { m_Floats = new Dictionary<string, float>(m_Floats) { [propertyName] = value }; }
        public float GetFloat(string propertyName) { float f; return m_Floats.TryGetValue(propertyName, out f) ? f : 0f; }

        public void SetVector(string propertyName, Vector4 vector) { m_Vectors = new Dictionary<string, Vector4>(m_Vectors) { [propertyName] = vector }; }
        public Vector4 GetVector(string propertyName) { Vector4 v; return m_Vectors.TryGetValue(propertyName, out v) ? v : new Vector4(); }

        public void SetTexture(string propertyName, Texture texture) { m_Textures = new Dictionary<string, Texture>(m_Textures) { [propertyName] = texture }; }
        public Texture GetTexture(string propertyName) { Texture t; return m_Textures.TryGetValue(propertyName, out t) ? t : null; }
    }
}
