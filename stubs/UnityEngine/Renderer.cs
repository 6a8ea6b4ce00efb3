// Stands in for Unity's Renderer, Material and Shader: they keep their values and draw nothing. Renderer.material
// is the renderer's own material, made on first use.
namespace UnityEngine
{
    public class Renderer : Component
    {
        Material m_material;

        public Material material { get { return m_material ??= new Material { name = name }; } }
    }

    public class Material : Object
    {
        public Vector2 mainTextureOffset { get; set; }
    }

    public class Shader : Object
    {
    }
}
