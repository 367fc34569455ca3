// Stand-in for UnityEngine.Events, UnityEngine.UI and UnityEngine.EventSystems: events, the UI
// components src reads, and a pointer raycast over screen-space UI (a graphic covers its
// RectTransform's sizeDelta around its position, in screen pixels).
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

        void OnEnable() { current = this; }
        void OnDisable() { if (current == this) current = null; }

        public bool IsPointerOverGameObject()
        {
            var results = new List<RaycastResult>();
            RaycastAll(new PointerEventData(this) { position = Input.mousePosition }, results);
            return results.Count > 0;
        }

        /// <summary>Graphics that take raycasts under the pointer on enabled screen-space canvases.</summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            foreach (UI.Graphic g in Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<UI.Graphic>().ToList())
            {
                Canvas canvas = g.GetComponentInParent<Canvas>();
                if (!g.enabled || !g.raycastTarget || !canvas || !canvas.enabled || canvas.renderMode == RenderMode.WorldSpace) continue;
                if (g.GetComponentsInParentAll<CanvasGroup>().Any(cg => !cg.blocksRaycasts)) continue;
                Vector2 size = g.transform is RectTransform rt ? rt.sizeDelta : Vector2.zero;
                Vector3 p = g.transform.position;
                if (new Rect(p.x - size.x / 2, p.y - size.y / 2, size.x, size.y).Contains(eventData.position))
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
