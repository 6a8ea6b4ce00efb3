// Stands in for Unity's Renderer, Material and Shader: they keep their values and draw nothing. As in Unity,
// Renderer.material makes the renderer's own copy of its material on first use.
namespace UnityEngine
{
    public class Renderer : Component
    {
        Material m_material;
        bool m_ownMaterial;

        public bool enabled { get; set; } = true;
        public Material sharedMaterial { get { return m_material; } set { m_material = value; m_ownMaterial = false; } }

        public Material material
        {
            get
            {
                if (!m_ownMaterial)
                {
                    m_material = m_material != null ? new Material(m_material) : new Material { name = name };
                    m_ownMaterial = true;
                }
                return m_material;
            }
            set { m_material = value; m_ownMaterial = true; }
        }

        internal override void OnCloned() { m_ownMaterial = false; }
    }

    public class Material : Object
    {
        public Material(Material source)
        {
            name = source.name + " (Instance)";
            mainTexture = source.mainTexture;
            mainTextureOffset = source.mainTextureOffset;
        }
        internal Material() { }

        public Texture mainTexture { get; set; }
        public Vector2 mainTextureOffset { get; set; }
    }

    public class Shader : Object
    {
    }
}
