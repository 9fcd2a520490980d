// Stand-in for Unity's Material, Renderer, MeshRenderer, SpriteRenderer, Light and RenderSettings (engine not available here).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        /// <summary>
        /// Only colour properties are stored in this stub; Unity's Material also carries a shader
        /// and float, vector and texture properties.
        /// </summary>
        private readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

        // Host-side: a material of that name with no colour properties yet.
        public Material(string name)
        {
            this.name = name;
        }

        public Material(Material source)
        {
            name = source.name;
            colors = new Dictionary<string, Color>(source.colors);
        }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public Color GetColor(string propertyName)
        {
            Color value;
            return colors.TryGetValue(propertyName, out value) ? value : new Color(0f, 0f, 0f, 0f);
        }

        public void SetColor(string propertyName, Color value)
        {
            colors[propertyName] = value;
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        /// <summary>
        /// A single material slot is kept here, whereas Unity's Renderer also holds arrays of
        /// materials and sharedMaterials.
        /// </summary>
        private Material shared;
        private bool instanced;

        public Material sharedMaterial
        {
            get { return shared; }
            set { shared = value; instanced = false; }
        }

        // As Unity: the first read gives this renderer its own copy of the shared material.
        public Material material
        {
            get
            {
                if (shared != null && !instanced)
                {
                    shared = new Material(shared);
                    shared.name += " (Instance)";
                    instanced = true;
                }
                return shared;
            }
            set { sharedMaterial = value; }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Light : Behaviour
    {
        public float intensity = 1f;
        public Color color = Color.white;
    }

    public static class RenderSettings
    {
        public static Color ambientLight = DefaultAmbient;
        public static float ambientIntensity = 1f;

        private static Color DefaultAmbient
        {
            get { return new Color(0.212f, 0.227f, 0.259f, 1f); }
        }

        // Host-side: back to the defaults (called by Host.Reset).
        public static void ResetState()
        {
            ambientLight = DefaultAmbient;
            ambientIntensity = 1f;
        }
    }
}
