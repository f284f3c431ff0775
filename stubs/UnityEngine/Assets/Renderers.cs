// Stand-in for the engine's renderers (UnityEngine): Renderer, SpriteRenderer, MeshRenderer, LineRenderer, TrailRenderer and ParticleSystemRenderer keep state and draw nothing.
namespace UnityEngine
{
    public class Renderer : Component
    {
        private Material m_Material;
        public bool enabled = true;
        public int sortingOrder;
        public string sortingLayerName = "Default";

        public Material sharedMaterial
        {
            get { return m_Material; }
            set { m_Material = value; }
        }

        public Material material
        {
            // Returns the shared object itself; the engine's getter clones the shared material for
            // this renderer on first access.
            get
            {
                if (m_Material == null)
                {
                    m_Material = new Material();
                }
                return m_Material;
            }
            set { m_Material = value; }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class MeshRenderer : Renderer
    {
    }

    public class LineRenderer : Renderer
    {
        private Vector3[] m_Positions = new Vector3[2];
        public float startWidth = 1f;
        public float endWidth = 1f;

        public void SetPosition(int index, Vector3 position)
        {
            m_Positions[index] = position;
        }
    }

    public class TrailRenderer : Renderer
    {
        public void Clear()
        {
        }
    }

    public class ParticleSystemRenderer : Renderer
    {
    }
}
