// Stand-in for the Unity engine: renderers, materials, textures, cameras and animators. Nothing
// is drawn; the host reads these to print its view. Not the engine; see README.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>A blank placeholder: no pixels.</summary>
    public class Texture2D : Object
    {
        public Texture2D(int width, int height) { }
    }

    public class Material : Object
    {
        public Texture2D mainTexture;
        public Color color = Color.white;
    }

    public class Renderer : Component
    {
        Material shared;
        bool ownMaterial;

        public bool enabled { get; set; } = true;

        /// <summary>Once read, a material of this renderer's own, as the engine's.</summary>
        public Material material
        {
            get
            {
                if (!ownMaterial)
                {
                    shared = new Material { name = shared?.name, mainTexture = shared?.mainTexture, color = shared?.color ?? Color.white };
                    ownMaterial = true;
                }
                return shared;
            }
            set
            {
                shared = value;
                ownMaterial = false;
            }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        /// <summary>The active camera tagged MainCamera.</summary>
        public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

        public void SetBool(string name, bool value) => parameters[name] = value;

        public void SetInteger(string name, int value) => parameters[name] = value;
    }
}

namespace UnityEngine.UI
{
    public class Image : Component
    {
        public Color color = Color.white;
    }

    public class Text : Component
    {
        public string text = "";
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>Empty: the game only names this namespace.</summary>
    public static class SceneManager { }
}
