// Stand-in for the Unity engine (no registry serves it): Texture, Material (a main texture and
// named float properties), Renderer and MeshRenderer (a list of materials). Nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object
    {
    }

    public class Material : Object
    {
        public Texture mainTexture;

        // Parallel lists rather than a dictionary, so Instantiate copies them.
        private List<string> floatNames = new List<string>();
        private List<float> floatValues = new List<float>();

        public void SetFloat(string name, float value)
        {
            int i = floatNames.IndexOf(name);
            if (i < 0)
            {
                floatNames.Add(name);
                floatValues.Add(value);
            }
            else
            {
                floatValues[i] = value;
            }
        }

        public float GetFloat(string name)
        {
            int i = floatNames.IndexOf(name);
            return i < 0 ? 0f : floatValues[i];
        }
    }

    public class Renderer : Component
    {
        private Material[] materialArray = new Material[0];

        // The first material (the stand-in makes no per-renderer copy).
        public Material material
        {
            get { return materialArray.Length > 0 ? materialArray[0] : null; }
            set
            {
                if (materialArray.Length == 0)
                {
                    materialArray = new Material[1];
                }
                materialArray[0] = value;
            }
        }

        public Material[] materials
        {
            get { return (Material[])materialArray.Clone(); }
            set { materialArray = value != null ? (Material[])value.Clone() : new Material[0]; }
        }
    }

    public class MeshRenderer : Renderer
    {
    }
}
