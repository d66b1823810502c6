// Stand-in for the Unity engine: renderers, TextMesh, materials, sound, Animation and the UI
// components. Nothing is drawn or played: each keeps its values, and the start prints what is shown.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        /// <summary>
        /// Any name gives a new shader here, while Unity's Shader.Find returns null when no shader
        /// of that name is found.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        public Shader shader;
        public Color color = new Color(1, 1, 1);
        public Material(Shader shader) { this.shader = shader; }
    }

    public class Renderer : Component
    {
        Material instance;
        public bool enabled = true;
        /// <summary>Each renderer gets its own material when first read.</summary>
        public Material material { get => instance ??= new Material(null); set => instance = value; }
        public Rendering.ShadowCastingMode shadowCastingMode;
        public bool receiveShadows = true;
        public bool allowOcclusionWhenDynamic = true;
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Color color = new Color(1, 1, 1);
    }

    public class LineRenderer : Renderer
    {
        Vector3[] positions = new Vector3[2];
        public bool useWorldSpace = true;
        public float widthMultiplier = 1, startWidth = 1, endWidth = 1;
        public Color startColor = new Color(1, 1, 1), endColor = new Color(1, 1, 1);

        public int positionCount { get => positions.Length; set => System.Array.Resize(ref positions, value); }
        public void SetPosition(int index, Vector3 position) => positions[index] = position;
        public void SetPositions(Vector3[] newPositions) => System.Array.Copy(newPositions, positions, positionCount);
        public Vector3 GetPosition(int index) => positions[index];
    }

    public class TextMesh : Component
    {
        public string text = "";
        public Color color = new Color(1, 1, 1);
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1, pitch = 1;
        public bool isPlaying;
        /// <summary>Not Unity members: the start reads the one-shots played, to print them.</summary>
        public AudioClip lastOneShot;
        public int oneShotCount;

        public void Play() => isPlaying = clip != null;
        public void PlayOneShot(AudioClip oneShot) { lastOneShot = oneShot; oneShotCount++; }
    }

    public class Animation : Behaviour
    {
        /// <summary>Not a Unity member: the clip played last, for the start to print.</summary>
        public string playing;
        /// <summary>
        /// Records the name and always returns true, while Unity's Animation.Play returns false
        /// when the object has no clip by that name.
        /// </summary>
        public bool Play(string animation) { playing = animation; return true; }
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off, On }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void Invoke() { foreach (var call in listeners.ToArray()) call(); }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = new Color(1, 1, 1);
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic { }

    public class Mask : Behaviour { }

    public class Button : Behaviour
    {
        public class ButtonClickedEvent : Events.UnityEvent { }
        public bool interactable = true;
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }
}
