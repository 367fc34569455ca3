// Stand-in for UnityEngine.Events, UnityEngine.UI and UnityEngine.EventSystems: events, the UI
// components src reads, a pointer raycast over UI (a graphic covers its RectTransform's sizeDelta
// around its position: in screen pixels on a screen-space canvas, in its own scaled plane seen
// through the canvas's worldCamera on a world-space one) and the input module's button clicks.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public abstract class UnityEventBase
    {
        internal abstract UnityEventBase Copy();
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) => calls.Add(call);
        public void RemoveListener(UnityAction call) => calls.Remove(call);
        /// <summary>
        /// Only listeners added in code are called; Unity's UnityEvent also calls the persistent
        /// ones set in the Inspector.
        /// </summary>
        public void Invoke() { foreach (UnityAction call in calls.ToList()) call(); }
        internal override UnityEventBase Copy()
        {
            var copy = (UnityEvent)MemberwiseClone();
            copy.calls = calls.ToList();
            return copy;
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public bool raycastTarget = true;
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Button : MonoBehaviour
    {
        [Serializable] public class ButtonClickedEvent : Events.UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Toggle : MonoBehaviour
    {
        /// <summary>
        /// Only isOn is kept; Unity's Toggle also raises onValueChanged when the value changes.
        /// </summary>
        public bool isOn;
    }
}

namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public Vector2 position;
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
    }

    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; set; }
        UI.Button pressed;

        void OnEnable() { current = this; }
        void OnDisable() { if (current == this) current = null; }

        /// <summary>The input module: a left press and release over one button clicks it.</summary>
        void Update()
        {
            bool down = Input.GetMouseButtonDown(0), up = Input.GetMouseButtonUp(0);
            if (!down && !up) return;
            List<RaycastResult> hits = RaycastAt(Input.mousePosition);
            UI.Button over = hits.Count > 0 ? hits[0].gameObject.GetComponentInParent<UI.Button>() : null;
            if (down) pressed = over;
            if (!up) return;
            if (over && over == pressed) over.onClick.Invoke();
            pressed = null;
        }

        public bool IsPointerOverGameObject() => RaycastAt(Input.mousePosition).Count > 0;

        internal List<RaycastResult> RaycastAt(Vector2 position)
        {
            var results = new List<RaycastResult>();
            RaycastAll(new PointerEventData(this) { position = position }, results);
            return results;
        }

        /// <summary>Graphics that take raycasts under the pointer on enabled canvases.</summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            // The results are not sorted, so Update's hits[0] is just the first graphic found in
            // object order; Unity sorts them front-most first by sorting order and depth.
            foreach (UI.Graphic g in Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<UI.Graphic>().ToList())
            {
                Canvas canvas = g.GetComponentInParent<Canvas>();
                if (!g.enabled || !g.raycastTarget || !canvas || !canvas.enabled) continue;
                if (g.GetComponentsInParentAll<CanvasGroup>().Any(cg => !cg.blocksRaycasts)) continue;
                Vector2 size = g.transform is RectTransform rt ? rt.sizeDelta : Vector2.zero;
                Vector3 p = (Vector3)eventData.position - g.transform.position;
                if (canvas.renderMode == RenderMode.WorldSpace)
                {
                    // Where the pointer's ray meets the graphic's plane, in the graphic's own frame.
                    Ray ray = canvas.worldCamera.ScreenPointToRay(eventData.position);
                    float along = Vector3.Dot(ray.direction, g.transform.forward);
                    float distance = along == 0 ? -1 : Vector3.Dot(g.transform.position - ray.origin, g.transform.forward) / along;
                    if (distance < 0) continue;
                    p = g.transform.worldToLocalMatrix.MultiplyPoint3x4(ray.GetPoint(distance));
                }
                if (Mathf.Abs(p.x) <= size.x / 2 && Mathf.Abs(p.y) <= size.y / 2)
                    raycastResults.Add(new RaycastResult { gameObject = g.gameObject });
            }
        }
    }

    static class ParentSearch
    {
        internal static IEnumerable<T> GetComponentsInParentAll<T>(this Component c)
        {
            for (Transform t = c.transform; t != null; t = t.parent)
                foreach (T found in t.gameObject.GetComponents<T>()) yield return found;
        }
    }
}
