// Stand-in for Lean Touch: a LeanTouch component turns Input's touches (or the held left mouse
// button, as one finger) into fingers and raises tap, swipe, drag and pinch events.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Lean.Touch
{
    public class LeanFinger
    {
        public float Age;
        public bool StartedOverGui;
        public Vector2 StartScreenPosition, LastScreenPosition, ScreenPosition;
        public Vector2 ScreenDelta => ScreenPosition - LastScreenPosition;
        public Vector2 SwipeScreenDelta => ScreenPosition - StartScreenPosition;
        /// <summary>Scaled to the reference DPI, which is the screen's here.</summary>
        public Vector2 SwipeScaledDelta => SwipeScreenDelta;
    }

    public class LeanTouch : MonoBehaviour
    {
        /// <summary>A finger up within this many seconds is a tap, or a swipe if it moved SwipeThreshold pixels.</summary>
        public float TapThreshold = 0.2f;
        public float SwipeThreshold = 50f;

        public static List<LeanFinger> Fingers = new List<LeanFinger>();
        public static bool GuiInUse => Fingers.Any(f => f.StartedOverGui);
        public static event Action<LeanFinger> OnFingerTap, OnFingerSwipe;
        public static event Action<Vector2> OnDrag;
        public static event Action<float> OnPinch;

        static LeanTouch() { Engine.Resetting += () => Fingers.Clear(); }

        void Update()
        {
            List<Vector2> points = Input.touchCount > 0 ? Input.touches.Select(t => t.position).ToList()
                : Input.GetMouseButton(0) ? new List<Vector2> { Input.mousePosition } : new List<Vector2>();

            // Fingers lifted this frame stay in Fingers while their taps and swipes are raised.
            List<LeanFinger> lifted = Fingers.Skip(points.Count).ToList();
            foreach (LeanFinger up in lifted.Where(f => f.Age <= TapThreshold))
            {
                if (up.SwipeScreenDelta.magnitude >= SwipeThreshold) OnFingerSwipe?.Invoke(up);
                else OnFingerTap?.Invoke(up);
            }
            Fingers.RemoveAll(lifted.Contains);
            for (int i = 0; i < points.Count; i++)
            {
                if (i < Fingers.Count)
                {
                    LeanFinger f = Fingers[i];
                    f.Age += Time.deltaTime;
                    f.LastScreenPosition = f.ScreenPosition;
                    f.ScreenPosition = points[i];
                }
                else
                {
                    bool overGui = EventSystem.current && EventSystem.current.RaycastAt(points[i]).Count > 0;
                    Fingers.Add(new LeanFinger { StartedOverGui = overGui, StartScreenPosition = points[i], LastScreenPosition = points[i], ScreenPosition = points[i] });
                }
            }
            if (Fingers.Count == 0) return;

            Vector2 drag = Fingers.Aggregate(Vector2.zero, (sum, f) => sum + f.ScreenDelta) / Fingers.Count;
            if (drag != Vector2.zero) OnDrag?.Invoke(drag);
            if (Fingers.Count >= 2)
            {
                float last = (Fingers[0].LastScreenPosition - Fingers[1].LastScreenPosition).magnitude;
                float now = (Fingers[0].ScreenPosition - Fingers[1].ScreenPosition).magnitude;
                if (last > 0 && now != last) OnPinch?.Invoke(now / last);
            }
        }
    }
}
