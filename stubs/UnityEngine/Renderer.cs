// Stand-in for the Unity engine (UnityEngine.Renderer, MeshRenderer, Projector): they keep the materials and
// switches set on them; nothing is drawn. The engine itself is not rebuilt.
namespace UnityEngine
{
    public class Renderer : Component
    {
        private Material[] m_Materials;
        private bool m_Instanced;

        public bool enabled { get; set; } = true;
        public bool castShadows { get; set; } = true;
        public bool receiveShadows { get; set; } = true;
        public int sortingOrder { get; set; }

        /// <summary>A renderer with no art gets one blank material, the way missing art is a blank placeholder.</summary>
        private Material[] Slots
        {
            get
            {
                if (m_Materials == null) m_Materials = new Material[] { new Material(Shader.Find("Diffuse")) { name = "Default-Diffuse" } };
                return m_Materials;
            }
        }

        public Material sharedMaterial
        {
            get { return Slots.Length > 0 ? Slots[0] : null; }
            set { var slots = Slots.Length == 0 ? new Material[1] : (Material[])Slots.Clone(); slots[0] = value; m_Materials = slots; m_Instanced = false; }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])Slots.Clone(); }
            set { m_Materials = value == null ? new Material[0] : (Material[])value.Clone(); m_Instanced = false; }
        }

        /// <summary>The renderer's own copy of its materials: the first read copies the shared ones, as the engine
        /// does, so that changing it changes this renderer only.</summary>
        public Material material
        {
            get { Instance(); return Slots.Length > 0 ? Slots[0] : null; }
            set { sharedMaterial = value; m_Instanced = true; }
        }

        public Material[] materials
        {
            get { Instance(); return (Material[])Slots.Clone(); }
            set { sharedMaterials = value; m_Instanced = true; }
        }

        private void Instance()
        {
            if (m_Instanced) return;
            var slots = (Material[])Slots.Clone(); // a new array: a copied renderer keeps its own
            for (int i = 0; i < slots.Length; i++)
                if (slots[i] != null) slots[i] = new Material(slots[i]) { name = slots[i].name + " (Instance)" };
            m_Materials = slots;
            m_Instanced = true;
        }
    }

    public class MeshRenderer : Renderer { }

    public class Projector : Behaviour
    {
        private Material m_Material;

        /// <summary>Without art the projector has one blank material.</summary>
        public Material material
        {
            get { if (m_Material == null) m_Material = new Material(Shader.Find("Projector/Multiply")); return m_Material; }
            set { m_Material = value; }
        }
        public float orthographicSize { get; set; } = 10f;
        public bool orthographic { get; set; } = true;
        public int ignoreLayers { get; set; }
    }
}
