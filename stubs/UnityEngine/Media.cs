// Stand-in for the Unity engine's media and asset types: Animator, AudioSource, ParticleSystem,
// Renderer/SpriteRenderer, Camera, CanvasGroup, RectTransformUtility, and Sprite/AudioClip as blank
// placeholder assets that carry only a name. State only: nothing is drawn or heard.
using System.Collections.Generic;

namespace UnityEngine
{
    // A sprite asset: here a named placeholder (art files are not in this repo).
    public class Sprite : Object
    {
        public Sprite()
        {
        }

        public Sprite(string name)
        {
            this.name = name;
        }
    }

    // A sound asset: here a named placeholder.
    public class AudioClip : Object
    {
        public AudioClip()
        {
        }

        public AudioClip(string name)
        {
            this.name = name;
        }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        // Nothing is animated here: the parameters are kept and can be read back.
        public void SetBool(string name, bool value)
        {
            bools[name] = value;
        }

        public bool GetBool(string name)
        {
            bool value;
            return bools.TryGetValue(name, out value) && value;
        }
    }

    public class AudioSource : Behaviour
    {
        bool playing;

        public AudioClip clip { get; set; }

        // Playing from Play until Pause; a disabled or inactive source does not play.
        public bool isPlaying
        {
            get { return playing && enabled && gameObject.activeInHierarchy; }
        }

        public void Play()
        {
            playing = true;
        }

        public void Pause()
        {
            playing = false;
        }
    }

    public class ParticleSystem : Component
    {
        bool m_PlayOnAwake = true;
        bool playing;

        public bool playOnAwake
        {
            get { return m_PlayOnAwake; }
            set { m_PlayOnAwake = value; }
        }

        // Real Unity API; true after Play (or on an active object that plays on awake).
        public bool isPlaying
        {
            get { return (playing || m_PlayOnAwake) && gameObject.activeInHierarchy; }
        }

        public void Play()
        {
            playing = true;
        }
    }

    public class Renderer : Component
    {
    }

    public class SpriteRenderer : Renderer
    {
        Color m_Color = Color.white;

        public Sprite sprite { get; set; }

        public Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }
    }

    public class Camera : Behaviour
    {
    }

    public sealed class CanvasGroup : Component
    {
        float m_Alpha = 1f;
        bool m_Interactable = true;

        public float alpha
        {
            get { return m_Alpha; }
            set { m_Alpha = Mathf.Clamp01(value); }
        }

        // When false, the Selectables on this object and below do not react (see PlayerLoop.Tap).
        public bool interactable
        {
            get { return m_Interactable; }
            set { m_Interactable = value; }
        }
    }

    public static class RectTransformUtility
    {
        // No camera projection here: the screen point lands on the rect's plane at the same x and y.
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            if (rect == null)
            {
                worldPoint = Vector3.zero;
                return false;
            }
            worldPoint = new Vector3(screenPoint.x, screenPoint.y, rect.position.z);
            return true;
        }
    }
}
