// Stand-in for the Unity engine (UnityEngine, UnityEngine.UI, UnityEngine.Events): UI graphics and controls, audio, cameras and rendering.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine
{
    public class Texture : Object { }

    public class Camera : Behaviour { }

    public class Shader : Object
    {
        /// <summary>
        /// Any name gives a new Shader here. Unity's Shader.Find returns null when no shader has
        /// that name.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        public Shader shader;
        public Material(Shader shader) { this.shader = shader; }
    }

    public class Renderer : Component
    {
        public Material material = new Material(Shader.Find("Standard"));
    }

    // Only named by scripts (using static).
    public class GraphicsBuffer { }

    public class AudioClip : Object
    {
        public float length;
        public AudioClip(string name, float length) { this.name = name; this.length = length; }
    }

    // Nothing is heard: playing lasts until Stop, or until the clip's length (0 = endless) has passed when not looping.
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float time;
        bool on;

        public bool isPlaying => on && isActiveAndEnabled;
        public void Play() { on = true; time = 0; }
        public void Stop() { on = false; time = 0; }

        internal override void Tick()
        {
            if (!on) return;
            time += Time.unscaledDeltaTime;
            if (clip == null || clip.length <= 0 || time < clip.length) return;
            if (loop) time -= clip.length;
            else Stop();
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) => calls.Add(call);
        public void Invoke() { foreach (var c in calls.ToArray()) c(); }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        float from, to, length, elapsed = -1;
        bool real;

        // Moves color.a to alpha over duration seconds (game time unless ignoreTimeScale).
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            // Unity's CrossFadeAlpha fades the CanvasRenderer's alpha and leaves color unchanged;
            // this stub changes color.a itself.
            from = color.a; to = alpha; length = duration; real = ignoreTimeScale;
            elapsed = 0;
            if (duration <= 0) { color.a = alpha; elapsed = -1; }
        }

        internal override void Tick()
        {
            if (elapsed < 0) return;
            elapsed += real ? Time.unscaledDeltaTime : Time.deltaTime;
            color.a = Mathf.Lerp(from, to, elapsed / length);
            if (elapsed >= length) elapsed = -1;
        }
    }

    public class Text : Graphic { public string text = ""; }
    public class Image : Graphic { }
    public class RawImage : Graphic { public Texture texture; }
    public class Canvas : Behaviour { }

    public struct ColorBlock
    {
        public Color normalColor, highlightedColor, pressedColor, disabledColor;
    }

    public class Selectable : Behaviour
    {
        public enum Transition { None, ColorTint, SpriteSwap, Animation }
        public Transition transition = Transition.ColorTint;
        public ColorBlock colors;
    }

    public class Button : Selectable { public UnityEvent onClick = new UnityEvent(); }
    public class Slider : Selectable { public float value; }
    public class InputField : Selectable { public string text = ""; }
}
