// Stand-in for the Unity engine (headless): the UI components, events and pointer handlers.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public abstract class UnityEventBase
    {
        /// <summary>A copy for a cloned object: listeners on objects inside the clone point at their clones.</summary>
        internal abstract UnityEventBase CloneFor(Func<object, object> remap);

        internal static T Retarget<T>(T listener, Func<object, object> remap) where T : Delegate
        {
            var target = remap(listener.Target);
            return ReferenceEquals(target, listener.Target) ? listener : (T)Delegate.CreateDelegate(typeof(T), target, listener.Method);
        }
    }

    public class UnityEvent : UnityEventBase
    {
        List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void RemoveAllListeners() { listeners.Clear(); }
        public void Invoke() { foreach (var l in listeners.ToList()) l(); }

        internal override UnityEventBase CloneFor(Func<object, object> remap)
        {
            var copy = (UnityEvent)MemberwiseClone();
            copy.listeners = listeners.Select(l => Retarget(l, remap)).ToList();
            return copy;
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 position;
    }

    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }

    public class EventSystem : MonoBehaviour
    {
        public int pixelDragThreshold = 10;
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
        float fill = 1;
        public float fillAmount { get { return fill; } set { fill = Mathf.Clamp01(value); } }
    }

    public class RawImage : Graphic
    {
        public Texture texture;
    }

    public class Selectable : Behaviour
    {
        Image targetImage;
        public bool interactable = true;
        public Image image { get { return targetImage ?? (targetImage = GetComponent<Image>()); } set { targetImage = value; } }

        /// <summary>Its own flag and every CanvasGroup on it or above it.</summary>
        public bool IsInteractable()
        {
            if (!interactable) return false;
            for (var t = transform; t != null; t = t.parent)
                if (t.gameObject.components.OfType<CanvasGroup>().Any(g => g.enabled && !g.interactable)) return false;
            return true;
        }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        /// <summary>
        /// Nothing here handles pointer clicks, so onClick runs only when Invoke is called on it,
        /// whereas Unity's Button invokes it when the button is clicked.
        /// </summary>
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class ScrollRect : Behaviour
    {
        public RectTransform content;
        public bool horizontal;
        public Vector2 normalizedPosition;
        public float verticalNormalizedPosition { get { return normalizedPosition.y; } set { normalizedPosition.y = value; } }
    }
}
