// Stand-in for what Unity renders and plays: cameras, lights, fog, renderers, text meshes, particles, animators and audio; state only, printed by `show`.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        /// <summary>World units one screen pixel covers in the top-down view.</summary>
        public const float UnitsPerPixel = 0.05f;

        public static Camera main
        {
            get { return Engine.Live.OfType<Camera>().FirstOrDefault(c => !c.destroyed && c.isActiveAndEnabled && c.tag == "MainCamera"); }
        }

        /// <summary>A top-down view: the screen centre lies under the camera and rays go straight down.</summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 p = transform.position;
            // The ray ignores the camera's rotation and projection: it always points straight
            // down, with a fixed scale per pixel. Unity instead casts the ray through the camera's
            // view frustum.
            return new Ray(new Vector3(p.x + (position.x - Screen.width / 2f) * UnitsPerPixel, p.y, p.z + (position.y - Screen.height / 2f) * UnitsPerPixel), new Vector3(0, -1, 0));
        }
    }

    public class Light : Behaviour
    {
        public float intensity = 1f;
        public float range = 10f;
        public Color color = Color.white;

        internal override string Shown() { return string.Format("intensity={0:0.##} range={1:0.##}", intensity, range); }
    }

    public static class RenderSettings
    {
        public static Color fogColor = Color.gray;
    }

    public static class Shader
    {
        internal static readonly Dictionary<string, Color> globals = new Dictionary<string, Color>();

        public static void SetGlobalColor(string name, Color value) { globals[name] = value; }
    }

    public class Material : Object { }
    public class Sprite : Object { }
    public class AudioClip : Object { }

    /// <summary>An animation clip in its plainest form: the field values it writes on the components of the Animator's object.</summary>
    public class AnimationClip : Object
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public void SetValue(string field, object value) { values[field] = value; }

        internal void Write(GameObject go)
        {
            foreach (var part in go.components)
                foreach (var v in values)
                    part.GetType().GetField(v.Key)?.SetValue(part, v.Value);
        }
    }

    public class Renderer : Behaviour
    {
        public Material material;

        internal override string Shown() { return material ? "material=" + material.name : null; }
    }

    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }

    public class TextMesh : Component
    {
        public string text = string.Empty;
        public Color color = Color.white;

        internal override string Shown() { return string.Format("\"{0}\" alpha={1:0.##}", text, color.a); }
    }

    public class ParticleSystem : Component
    {
        [SerializeField] bool playing;

        public bool isPlaying { get { return playing; } }
        public void Play() { playing = true; }
        public void Stop() { playing = false; }

        internal override string Shown() { return playing ? "playing" : "stopped"; }
    }

    public class Animator : Behaviour
    {
        /// <summary>The controller's layer names, by index.</summary>
        public string[] layers = { "Base Layer" };
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        readonly Dictionary<int, float> weights = new Dictionary<int, float>();
        /// <summary>The controller's two states, where the scene gives them: the bool parameter that chooses one, and the clip each value plays.</summary>
        public string stateParameter;
        public AnimationClip trueClip, falseClip;

        /// <summary>The playing state's clip writes its values, once a frame.</summary>
        internal void Animate()
        {
            var clip = stateParameter == null ? null : GetBool(stateParameter) ? trueClip : falseClip;
            if (clip) clip.Write(gameObject);
        }

        /// <summary>
        /// Any name is stored, whether or not the controller defines it. Unity instead warns and
        /// ignores a parameter that does not exist.
        /// </summary>
        public void SetBool(string name, bool value) { parameters[name] = value; }
        public bool GetBool(string name) { object v; return parameters.TryGetValue(name, out v) && (bool)v; }
        public void SetFloat(string name, float value) { parameters[name] = value; }
        public int GetLayerIndex(string layerName) { return System.Array.IndexOf(layers, layerName); }
        public void SetLayerWeight(int layerIndex, float weight) { weights[layerIndex] = weight; }

        internal override string Shown()
        {
            var shown = string.Join(" ", parameters.Select(p => p.Key + "=" + (p.Value is float f ? f.ToString("0.##") : p.Value))
                .Concat(weights.Select(w => (w.Key >= 0 && w.Key < layers.Length ? layers[w.Key] : "layer" + w.Key) + " weight=" + w.Value)));
            return shown.Length > 0 ? shown : null;
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        [SerializeField] bool playing;

        public bool isPlaying { get { return playing; } }
        public void Play() { playing = true; }
        public void Stop() { playing = false; }

        internal override string Shown() { return (clip ? clip.name : "no clip") + (playing ? " playing" : " stopped"); }
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;

        internal override string Shown() { return string.Format("alpha={0:0.##}{1}", alpha, interactable ? "" : " not interactable"); }
    }

    public class Canvas : Behaviour { }
}
