// Stand-in for Unity's UI and events: Text, Image, Button (onClick is a UnityEvent), Shadow, Outline,
// AspectRatioFitter, UnityEvent and UnityAction. Nothing is drawn; the host reads the texts.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> m_listeners = new List<UnityAction>();

        public void AddListener(UnityAction a_call) { m_listeners.Add(a_call); }

        public void RemoveAllListeners() { m_listeners.Clear(); }

        public void Invoke()
        {
            foreach (UnityAction t_call in m_listeners.ToArray())
            {
                t_call();
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
        public bool preserveAspect;
    }

    public class Button : Behaviour
    {
        public bool interactable = true;

        /// <summary>Listeners belong to each button; an Instantiate copy starts with none.</summary>
        [System.NonSerialized] public Events.UnityEvent onClick = new Events.UnityEvent();
    }

    public class Shadow : Behaviour
    {
    }

    public class Outline : Shadow
    {
    }

    public class AspectRatioFitter : Behaviour
    {
        public enum AspectMode { None, WidthControlsHeight, HeightControlsWidth, FitInParent, EnvelopeParent }

        public AspectMode aspectMode;
        public float aspectRatio = 1f;
    }
}
