// Stand-in for the runtime editing library (namespace RLD): click selection through Camera.main,
// selection events and edits, a Shift+drag object-to-object snap session, a transform gizmo that the
// host drags, bounding boxes (every renderer is a unit cube), camera focus and hotkeys.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

namespace RLD
{
    public class MonoSingleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        /// <summary>The instance in the scene; one is made if there is none.</summary>
        public static T Get => FindObjectOfType<T>() ?? new GameObject(typeof(T).Name).AddComponent<T>();
    }

    public class Singleton<T> where T : class, new()
    {
        static T instance;
        static Singleton() { Engine.Resetting += () => instance = null; }
        public static T Get => instance ?? (instance = new T());
    }

    public class ObjectSelectEntireHierarchy
    {
        public bool IsActive { get; private set; }
        public void SetActive(bool active) => IsActive = active;
    }

    public enum Axis { X, Y, Z }
    public enum ObjectRotationPivot { GroupCenter }
    public enum ObjectSelectReason { None, Click, ClickAppend, Delete }
    public enum ObjectSelectionManipSession { None, Object2ObjectSnap }
    public enum GizmoDragChannel { None, Offset, Rotation, Scale }

    public class ObjectPreSelectCustomizeInfo
    {
        internal List<GameObject> chosen;
        public ObjectSelectReason SelectReason { get; }
        internal ObjectPreSelectCustomizeInfo(ObjectSelectReason reason) { SelectReason = reason; }
        public void SelectThese(IEnumerable<GameObject> objects) => chosen = objects.ToList();
    }

    public class ObjectSelectionChangedEventArgs
    {
        public ObjectSelectReason SelectReason { get; internal set; }
        public List<GameObject> ObjectsWhichWereSelected { get; internal set; }
        public List<GameObject> ObjectsWhichWereDeselected { get; internal set; }
    }

    public interface IRTTransformGizmoListener
    {
        bool OnCanBeTransformed(Gizmo transformGizmo);
        void OnTransformed(Gizmo transformGizmo);
    }

    /// <summary>The selection's transform gizmo; the host drags it as a user drags a handle.</summary>
    public class Gizmo
    {
        public GizmoDragChannel ActiveDragChannel { get; private set; }

        /// <summary>Host: one drag of the selection. Offset moves by amount (world), Rotation turns by
        /// amount (Euler degrees, world), Scale adds amount to the local scale. Each object's listeners
        /// may refuse it first and are told after.</summary>
        public void Drag(GizmoDragChannel channel, Vector3 amount)
        {
            ActiveDragChannel = channel;
            foreach (GameObject go in GameObjectEx.FilterParentsOnly(MonoSingleton<RTObjectSelection>.Get.SelectedObjects))
            {
                IRTTransformGizmoListener[] listeners = go.GetComponents<IRTTransformGizmoListener>();
                if (listeners.Any(l => !l.OnCanBeTransformed(this))) continue;
                Transform t = go.transform;
                if (channel == GizmoDragChannel.Offset) t.position += amount;
                else if (channel == GizmoDragChannel.Rotation) t.rotation = Quaternion.Euler(amount) * t.rotation;
                else if (channel == GizmoDragChannel.Scale) t.localScale += amount;
                foreach (IRTTransformGizmoListener l in listeners) l.OnTransformed(this);
            }
            ActiveDragChannel = GizmoDragChannel.None;
        }
    }

    public class RTObjectSelection : MonoSingleton<RTObjectSelection>
    {
        public delegate void PreSelectCustomizeHandler(ObjectPreSelectCustomizeInfo customizeInfo, List<GameObject> toBeSelected);
        public event PreSelectCustomizeHandler PreSelectCustomize;
        public event Action<ObjectSelectionChangedEventArgs> SelectionChanged;
        public event Action<ObjectSelectionManipSession> ManipSessionBegin, ManipSessionEnd;

        readonly List<GameObject> selected = new List<GameObject>();
        ObjectSelectionManipSession session;
        Vector3 dragPoint;

        public Gizmo TransformGizmo { get; } = new Gizmo();
        public List<GameObject> SelectedObjects => selected.Where(o => o).ToList();
        public int NumSelectedObjects => SelectedObjects.Count;
        public bool IsObjectSelected(GameObject go) => go && selected.Contains(go);

        void Update()
        {
            if (session != ObjectSelectionManipSession.None)
            {
                if (Input.GetMouseButton(0)) DragSelection();
                else EndSession();
                return;
            }
            if (!Input.GetMouseButtonDown(0) || !Camera.main) return;
            if (EventSystem.current && EventSystem.current.IsPointerOverGameObject()) return;

            if (!Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out RaycastHit hit))
            {
                if (!Input.GetKey(KeyCode.LeftControl)) Change(new List<GameObject>(), ObjectSelectReason.Click);
                return;
            }
            GameObject clicked = hit.collider.gameObject;
            if (Input.GetKey(KeyCode.LeftShift) && selected.Any(s => s && clicked.transform.IsChildOf(s.transform)))
            {
                session = ObjectSelectionManipSession.Object2ObjectSnap;
                dragPoint = hit.point;
                ManipSessionBegin?.Invoke(session);
                return;
            }
            ObjectSelectReason reason = Input.GetKey(KeyCode.LeftControl) ? ObjectSelectReason.ClickAppend : ObjectSelectReason.Click;
            var toBeSelected = new List<GameObject> { clicked };
            var info = new ObjectPreSelectCustomizeInfo(reason);
            PreSelectCustomize?.Invoke(info, toBeSelected);
            List<GameObject> chosen = info.chosen ?? (Singleton<ObjectSelectEntireHierarchy>.Get.IsActive
                ? clicked.transform.root.GetComponentsInChildren<Transform>().Select(t => t.gameObject).ToList() : toBeSelected);
            Change(reason == ObjectSelectReason.Click ? chosen : SelectedObjects.Union(chosen).ToList(), reason);
        }

        /// <summary>Moves the selection with the pointer in the horizontal plane of the grab point.</summary>
        void DragSelection()
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            if (Mathf.Abs(ray.direction.y) < 1e-5f) return;
            Vector3 point = ray.GetPoint((dragPoint.y - ray.origin.y) / ray.direction.y);
            foreach (GameObject go in GameObjectEx.FilterParentsOnly(SelectedObjects)) go.transform.position += point - dragPoint;
            dragPoint = point;
        }

        void EndSession()
        {
            ObjectSelectionManipSession ended = session;
            session = ObjectSelectionManipSession.None;
            ManipSessionEnd?.Invoke(ended);
        }

        void Change(List<GameObject> now, ObjectSelectReason reason)
        {
            List<GameObject> before = SelectedObjects;
            selected.Clear();
            selected.AddRange(now);
            var args = new ObjectSelectionChangedEventArgs
            {
                SelectReason = reason,
                ObjectsWhichWereSelected = now.Except(before).ToList(),
                ObjectsWhichWereDeselected = before.Except(now).ToList()
            };
            if (args.ObjectsWhichWereSelected.Count + args.ObjectsWhichWereDeselected.Count > 0) SelectionChanged?.Invoke(args);
        }

        public void Delete()
        {
            List<GameObject> gone = GameObjectEx.FilterParentsOnly(SelectedObjects);
            Change(new List<GameObject>(), ObjectSelectReason.Delete);
            foreach (GameObject go in gone) Destroy(go);
        }

        public void Rotate(Axis axis, float degrees, ObjectRotationPivot pivot)
        {
            Vector3 worldAxis = axis == Axis.X ? Vector3.right : axis == Axis.Y ? Vector3.up : Vector3.forward;
            Quaternion q = Quaternion.AngleAxis(degrees, worldAxis);
            Vector3 center = GetWorldAABB().Center;
            foreach (GameObject go in GameObjectEx.FilterParentsOnly(SelectedObjects))
            {
                go.transform.position = center + q * (go.transform.position - center);
                go.transform.rotation = q * go.transform.rotation;
            }
        }

        public AABB GetWorldAABB()
        {
            AABB box = AABB.GetInvalid();
            foreach (GameObject go in SelectedObjects)
                foreach (Vector3 p in ObjectBounds.RendererCorners(go)) box.Encapsulate(p);
            return box;
        }
    }

    public class RTFocusCamera : MonoSingleton<RTFocusCamera>
    {
        /// <summary>Moves Camera.main back along its view until the box's bounding sphere fills the view.</summary>
        public void Focus(AABB box)
        {
            Camera cam = Camera.main;
            if (!cam || !box.IsValid) return;
            float radius = box.Extents.magnitude;
            float distance = cam.orthographic ? radius * 2 : radius / Mathf.Sin(cam.fieldOfView * Mathf.Deg2Rad / 2);
            if (cam.orthographic) cam.orthographicSize = radius;
            cam.transform.position = box.Center - cam.transform.forward * distance;
        }
    }

    public struct AABB
    {
        Vector3 min, max;
        public bool IsValid { get; private set; }
        public static AABB GetInvalid() => new AABB();
        public Vector3 Center => (min + max) / 2;
        public Vector3 Size => max - min;
        public Vector3 Extents => Size / 2;
        public void Encapsulate(Vector3 p)
        {
            min = IsValid ? Vector3.Min(min, p) : p;
            max = IsValid ? Vector3.Max(max, p) : p;
            IsValid = true;
        }
    }

    public struct OBB
    {
        AABB local;
        public Quaternion Rotation { get; private set; }
        public bool IsValid => local.IsValid;
        public Vector3 Center => Rotation * local.Center;
        public Vector3 Size => local.Size;
        public Vector3 Extents => local.Extents;
        public Vector3 Right => Rotation * Vector3.right;
        public Vector3 Up => Rotation * Vector3.up;
        public Vector3 Look => Rotation * Vector3.forward;
        public static OBB GetInvalid() => new OBB { Rotation = Quaternion.identity };

        internal OBB(Quaternion rotation, IEnumerable<Vector3> points)
        {
            Rotation = rotation;
            local = AABB.GetInvalid();
            Add(points);
        }

        void Add(IEnumerable<Vector3> points)
        {
            foreach (Vector3 p in points) local.Encapsulate(Quaternion.Inverse(Rotation) * p);
        }

        internal IEnumerable<Vector3> Corners()
        {
            foreach (Vector3 corner in ObjectBounds.UnitCubeCorners())
                yield return Rotation * (local.Center + Vector3.Scale(corner, Size));
        }

        /// <summary>Grows this box, in its own rotation, to hold the other.</summary>
        public void Encapsulate(OBB other) => Add(other.Corners().ToList());
    }

    public class ObjectBounds
    {
        public class QueryConfig { }
        public static readonly QueryConfig DefaultQConfig = new QueryConfig();

        /// <summary>The box, turned as the root, around every active renderer in the hierarchy.</summary>
        public static OBB CalcHierarchyWorldOBB(GameObject root, QueryConfig config)
        {
            List<Vector3> corners = RendererCorners(root).ToList();
            return corners.Count == 0 ? OBB.GetInvalid() : new OBB(root.transform.rotation, corners);
        }

        /// <summary>
        /// Every enabled renderer counts here as a unit cube in its own transform, whatever its
        /// mesh; the library measures the mesh bounds instead.
        /// </summary>
        internal static IEnumerable<Vector3> RendererCorners(GameObject root)
        {
            foreach (Renderer r in root.GetComponentsInChildren<Renderer>().Where(r => r.enabled))
                foreach (Vector3 corner in UnitCubeCorners())
                    yield return r.transform.TransformPoint(corner);
        }

        /// <summary>The corners of the unit cube about the origin.</summary>
        internal static IEnumerable<Vector3> UnitCubeCorners()
        {
            for (int i = 0; i < 8; i++)
                yield return new Vector3(i % 2 - 0.5f, (i / 2) % 2 - 0.5f, i / 4 - 0.5f);
        }
    }

    public class HotkeysStaticData
    {
        public bool CanHaveMouseButtons = true;
    }

    [Serializable]
    public class Hotkeys
    {
        public KeyCode Key;
        public bool LCtrl;
        public bool UseStrictMouseCheck, UseStrictModifierCheck;

        public Hotkeys(string name, HotkeysStaticData staticData) { }

        /// <summary>Key pressed this frame with the required modifiers held; strict checks refuse other
        /// held modifiers or mouse buttons. The stand-in has no text fields, so the UI check finds none.</summary>
        public bool IsActiveInFrame(bool checkForUIInteraction = true)
        {
            if (!Input.GetKeyDown(Key)) return false;
            bool ctrl = Input.GetKey(KeyCode.LeftControl);
            if (LCtrl && !ctrl) return false;
            if (UseStrictModifierCheck && (ctrl != LCtrl || Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.LeftAlt))) return false;
            if (UseStrictMouseCheck && (Input.GetMouseButton(0) || Input.GetMouseButton(1) || Input.GetMouseButton(2))) return false;
            return true;
        }
    }

    public static class GameObjectEx
    {
        /// <summary>Those objects none of whose ancestors is in the list.</summary>
        public static List<GameObject> FilterParentsOnly(List<GameObject> objects) =>
            objects.Where(o => !objects.Any(p => p != o && o.transform.IsChildOf(p.transform))).ToList();
    }
}
