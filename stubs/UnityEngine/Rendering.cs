// Stand-in for the Unity engine's rendering and animation parts: Texture2D, Sprite, SpriteRenderer,
// an orthographic Camera, Animator (the host says which trigger fires which animation event after how
// long) and Animation (plays for its clip length). Nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture2D : Object
    {
        public Texture2D(int a_width, int a_height)
        {
            width = a_width;
            height = a_height;
        }

        public int width { get; }
        public int height { get; }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        public static Sprite Create(Texture2D a_texture, Rect a_rect, Vector2 a_pivot)
        {
            return new Sprite { texture = a_texture, name = a_texture.name };
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        public float aspect { get { return (float)Screen.width / Screen.height; } }

        /// <summary>The first live camera whose object is tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                foreach (Camera t_camera in Engine.FindAll<Camera>())
                {
                    if (t_camera.enabled && t_camera.CompareTag("MainCamera"))
                    {
                        return t_camera;
                    }
                }
                return null;
            }
        }

        public Vector3 WorldToScreenPoint(Vector3 a_world)
        {
            Vector3 t_offset = a_world - transform.position;
            return new Vector3(t_offset.x / (2f * orthographicSize * aspect) * Screen.width + Screen.width / 2f,
                               t_offset.y / (2f * orthographicSize) * Screen.height + Screen.height / 2f,
                               t_offset.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 a_screen)
        {
            Vector3 t_camera = transform.position;
            return new Vector3(t_camera.x + (a_screen.x - Screen.width / 2f) / Screen.width * 2f * orthographicSize * aspect,
                               t_camera.y + (a_screen.y - Screen.height / 2f) / Screen.height * 2f * orthographicSize,
                               t_camera.z + a_screen.z);
        }
    }

    /// <summary>
    /// Each trigger fires the events the host gave it after their delays, sent by name to this
    /// object's components. Events under the empty trigger fire when the animator is enabled, as
    /// the entry state's clip would.
    /// </summary>
    public class Animator : Behaviour
    {
        readonly List<(string trigger, float delay, string method)> m_events = new List<(string, float, string)>();

        public void AddEvent(string a_trigger, float a_delay, string a_method)
        {
            m_events.Add((a_trigger, a_delay, a_method));
        }

        public void SetTrigger(string a_trigger)
        {
            foreach (var t_event in m_events)
            {
                if (t_event.trigger == a_trigger)
                {
                    string t_method = t_event.method;
                    Engine.Schedule(t_event.delay, this, () => SendMessage(t_method));
                }
            }
        }

        void OnEnable()
        {
            SetTrigger("");
        }
    }

    public class Animation : Behaviour
    {
        public float length = 1f;
        [System.NonSerialized] float m_playingUntil = -1f;

        public bool isPlaying { get { return Time.time < m_playingUntil; } }

        public bool Play()
        {
            m_playingUntil = Time.time + length;
            return true;
        }
    }
}
