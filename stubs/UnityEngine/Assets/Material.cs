// Stand-in for the engine's Material (UnityEngine): keeps named shader properties and draws nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        private readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        private readonly Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
        private readonly Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();

        public Material()
        {
            name = "Material";
        }

        public Material(string name)
        {
            // The string becomes the name here; the engine's obsolete string constructor reads it
            // as shader source.
            this.name = name;
        }

        public Vector2 mainTextureOffset;

        public Texture mainTexture
        {
            get
            {
                Texture v;
                return m_Textures.TryGetValue("_MainTex", out v) ? v : null;
            }
            set { SetTexture("_MainTex", value); }
        }

        public void SetFloat(string propertyName, float value)
        {
            m_Floats[propertyName] = value;
        }

        public void SetColor(string propertyName, Color value)
        {
            m_Colors[propertyName] = value;
        }

        public void SetTexture(string propertyName, Texture value)
        {
            m_Textures[propertyName] = value;
        }
    }
}
