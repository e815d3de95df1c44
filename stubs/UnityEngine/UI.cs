// Stand-in for Unity's UI: UnityEvents (UnityEngine.Events), the event system's pointer types and its
// raycast over UI graphics (UnityEngine.EventSystems), Graphic, Image, Selectable and Button
// (UnityEngine.UI), Canvas, and TextMesh Pro's UI text (TMPro). No layout and no rendering: a UI object
// covers its RectTransform's rect in screen pixels (see RectTransform.ContainsScreenPoint).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    /// <summary>Runtime listeners only; Invoke calls a snapshot of them, in the order they were added.</summary>
    public abstract class UnityEventBase
    {
        readonly List<Delegate> listeners = new List<Delegate>();
        protected void Add(Delegate call) => listeners.Add(call);
        protected void Remove(Delegate call) => listeners.RemoveAll(l => l.Equals(call));
        protected Delegate[] Snapshot() => listeners.ToArray();
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => Add(call);
        public void RemoveListener(UnityAction call) => Remove(call);
        public void Invoke() { foreach (UnityAction l in Snapshot()) l(); }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => Add(call);
        public void RemoveListener(UnityAction<T0> call) => Remove(call);
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> l in Snapshot()) l(arg0); }
    }

    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) => Add(call);
        public void RemoveListener(UnityAction<T0, T1> call) => Remove(call);
        public void Invoke(T0 arg0, T1 arg1) { foreach (UnityAction<T0, T1> l in Snapshot()) l(arg0, arg1); }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public Vector2 position { get; set; }
    }

    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
    }

    /// <summary>
    /// In the stand-in there is always one: the host's input module, created lazily, a plain object in
    /// no scene. RaycastAll hits UI graphics only (no physics raycasters).
    /// </summary>
    public class EventSystem
    {
        static EventSystem instance;
        EventSystem() { }
        public static EventSystem current => instance ??= new EventSystem();

        /// <summary>
        /// Clears raycastResults, then adds, front (last drawn) first, every active object whose
        /// RectTransform contains the screen point and that carries an enabled Graphic with raycastTarget.
        /// Drawing order: depth first through the scene roots in creation order. No alpha test (no textures).
        /// </summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            var drawn = new List<RaycastResult>();
            foreach (var root in Engine.objects.Where(g => g.transform.parent == null && !g.IsAsset).ToArray())
                Collect(root, eventData.position, drawn);
            drawn.Reverse();
            raycastResults.AddRange(drawn);
        }

        static void Collect(GameObject go, Vector2 point, List<RaycastResult> drawn)
        {
            if (!go || !go.activeInHierarchy) return;
            if (go.transform is RectTransform rt && go.GetComponents<UI.Graphic>().Any(g => g.enabled && g.raycastTarget) && rt.ContainsScreenPoint(point))
                drawn.Add(new RaycastResult { gameObject = go });
            foreach (Transform child in go.transform) Collect(child.gameObject, point, drawn);
        }
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        public bool raycastTarget = true;
    }

    public class Image : Graphic
    {
        float fill = 1;
        public Sprite sprite { get; set; }
        public float fillAmount { get => fill; set => fill = Mathf.Clamp01(value); }
        /// <summary>Kept as set; no textures, so no alpha test.</summary>
        public float alphaHitTestMinimumThreshold { get; set; }
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
    }

    /// <summary>Clicked by the host invoking onClick, as Unity's event system would.</summary>
    public class Button : Selectable
    {
        public class ButtonClickedEvent : Events.UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }
}

namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        public bool isRootCanvas => transform.parent == null || transform.parent.GetComponentInParent<Canvas>() == null;
        public float scaleFactor { get; set; } = 1;
    }
}

namespace TMPro
{
    public abstract class TMP_Text : UnityEngine.UI.Graphic
    {
        public string text { get; set; } = "";
    }

    public class TextMeshProUGUI : TMP_Text { }
}
