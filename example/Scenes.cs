/*
 * Builds each scene of the build in code. Register hands SceneManager every scene name together
 * with the method that builds it. A builder creates cameras, UI, products and the project's
 * components directly, and wires their references (cameras, toggles, prefabs, layer masks) as soon
 * as they exist. Reusable objects are made as children of the inactive root from Prefabs, so they
 * stay out of play, and Instantiate places active clones of them in the world. Make is the shared
 * constructor: it creates, parents and places an object in its parent's local space, then adds
 * components.
 */
using System;
using System.Linq;
using Lean.Touch;
using Norlador;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The scenes of the build, made in code with the project's components. Prefabs are kept under an
/// inactive root, as Unity keeps prefab assets out of play.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// These strings are the keys given to SceneManager.Register and the names passed when a scene
    /// is loaded, by Program and by SceneLoader.LoadScene, so renaming one also changes which
    /// argument selects that scene.
    /// </summary>
    public const string Showroom = "Showroom", Second = "Second", Third = "Third";
    public const string Inte = "Inte", Look = "Look", Orbit = "Orbit", FreeLook = "FreeLook", Configurator = "Configurator";

    /// <summary>
    /// Program calls this before its first LoadScene, so every name already has its builder when a
    /// scene is loaded.
    /// </summary>
    public static void Register()
    {
        SceneManager.Register(Showroom, BuildShowroom);
        // Second and Third pass null for the prefab root, so the product root is created live at
        // scene level and moved directly, with no clone.
        SceneManager.Register(Second, () => Product("Lamp", null).transform.position = new Vector3(0, 0, 2));
        SceneManager.Register(Third, () => Product("Sofa", null).transform.position = new Vector3(0, 0, 3));
        SceneManager.Register(Inte, BuildInte);
        SceneManager.Register(Look, BuildLook);
        SceneManager.Register(Orbit, BuildOrbit);
        SceneManager.Register(FreeLook, BuildFreeLook);
        SceneManager.Register(Configurator, BuildConfigurator);
    }

    /// <summary>
    /// Example: Make("Leg", table.transform, (0, 0.375, 0), (0.1, 0.7, 0.1), typeof(MeshRenderer))
    /// gives a child of the table whose transform is local to the table and which has one renderer.
    /// </summary>
    static GameObject Make(string name, Transform parent, Vector3 position, Vector3 scale, params Type[] components)
    {
        // Only RectTransform goes to the constructor, so a UI object's transform is already a
        // RectTransform when it is parented and positioned below.
        var go = new GameObject(name, components.Where(t => t == typeof(RectTransform)).ToArray());
        // With worldPositionStays false, the position and scale set next are local to the parent:
        // canvas pixels for UI, offsets from the product root for parts. A null parent puts the
        // object at scene level, where local equals world.
        go.transform.SetParent(parent, false);
        go.transform.localPosition = position;
        go.transform.localScale = scale;
        // Other components are added only after the object is parented and placed, so an Awake
        // that runs on AddComponent in an active hierarchy already sees the final transform and
        // parent.
        foreach (Type t in components.Where(t => t != typeof(RectTransform))) go.AddComponent(t);
        return go;
    }

    static GameObject Part(string name, Transform parent, Vector3 position, Vector3 scale) =>
        Make(name, parent, position, scale, typeof(MeshRenderer), typeof(BoxCollider));

    /// <summary>
    /// The clone has no parent, so it leaves the inactive Prefabs root and is active, since the
    /// prefab's own active flag was never cleared. Only its position is set; rotation and scale
    /// come from the prefab.
    /// </summary>
    static GameObject Instantiate(GameObject prefab, Vector3 position)
    {
        GameObject go = UnityEngine.Object.Instantiate(prefab);
        go.transform.position = position;
        return go;
    }

    static Camera MainCamera(Transform parent, Vector3 position)
    {
        GameObject go = Make("Main Camera", parent, position, Vector3.one, typeof(Camera));
        // Camera.main finds cameras by this tag, and the RLD selection, focus and drag code reach
        // the camera only through Camera.main.
        go.tag = "MainCamera";
        return go.GetComponent<Camera>();
    }

    /// <summary>
    /// Each call makes a new root. Its children are inactive in the hierarchy, so their components
    /// do not run until a clone is made with Instantiate.
    /// </summary>
    static Transform Prefabs()
    {
        GameObject root = new GameObject("Prefabs");
        root.SetActive(false);
        return root.transform;
    }

    static Texture2D Blank()
    {
        var tex = new Texture2D(4, 4);
        tex.name = "Blank";
        return tex;
    }

    /// <summary>A product prefab: a root with MellavioObject and a part with a renderer and a collider.</summary>
    public static GameObject Product(string name, Transform prefabs)
    {
        // The root has no renderer of its own; only the Body part below carries a renderer and a
        // collider, so raycasts hit the part and not the root.
        GameObject root = Make(name, prefabs, Vector3.zero, Vector3.one, typeof(MellavioObject));
        Part("Body", root.transform, new Vector3(0, 0.4f, 0), new Vector3(0.8f, 0.8f, 0.5f));
        return root;
    }

    public static void BuildShowroom()
    {
        Transform prefabs = Prefabs();
        Camera cam = MainCamera(null, new Vector3(0, 2, -5));
        cam.transform.LookAt(new Vector3(0, 0.5f, 0));
        // UI raycasts and the IsPointerOverGameObject check in RTObjectSelection go through
        // EventSystem.current, which needs this object in the scene.
        new GameObject("EventSystem", typeof(EventSystem));

        GameObject config = new GameObject("Config", typeof(Config), typeof(RTSnapHelper));

        // MonoSingleton.Get first looks for an existing component, so creating these here makes
        // every RTObjectSelection.Get and RTFocusCamera.Get return these instances rather than new
        // objects.
        GameObject selection = new GameObject("RT Selection", typeof(RLD.RTObjectSelection), typeof(RLD.RTFocusCamera),
            typeof(RTObjectSelectionHelper), typeof(RTFocusHelper), typeof(RTObjectSelectionRotate), typeof(RTObjectSelectionTranslate));
        MeasureManager measures = selection.AddComponent<MeasureManager>();
        // The three measure labels are separate scene-level objects, not children of the selection
        // object.
        measures.measureX = new GameObject("Measure X", typeof(TextMeshPro)).GetComponent<TextMeshPro>();
        measures.measureY = new GameObject("Measure Y", typeof(TextMeshPro)).GetComponent<TextMeshPro>();
        measures.measureZ = new GameObject("Measure Z", typeof(TextMeshPro)).GetComponent<TextMeshPro>();

        // Products: a table with a simplified stand-in, a framed poster and a shelf, placed from prefabs.
        GameObject table = Make("Table", prefabs, Vector3.zero, Vector3.one, typeof(MellavioObject), typeof(Basis));
        // Taken as unit cubes, the top spans heights 0.725 to 0.775 and the leg spans 0.025 to
        // 0.725, so the leg ends right at the underside of the top.
        Part("Top", table.transform, new Vector3(0, 0.75f, 0), new Vector3(1.2f, 0.05f, 0.6f));
        Part("Leg", table.transform, new Vector3(0, 0.375f, 0), new Vector3(0.1f, 0.7f, 0.1f));
        // The simplified box is as wide and deep as the top (1.2 by 0.6) and, centred at 0.4 with
        // height 0.8, spans heights 0 to 0.8, covering the top and the leg.
        Make("Simple", table.transform, new Vector3(0, 0.4f, 0), new Vector3(1.2f, 0.8f, 0.6f), typeof(MeshRenderer), typeof(MellavioSimple));
        Instantiate(table, Vector3.zero);

        GameObject poster = Make("Poster", prefabs, Vector3.zero, Vector3.one, typeof(MellavioObject));
        Part("Stand", poster.transform, new Vector3(0, 0.5f, 0.05f), new Vector3(0.1f, 1f, 0.05f));
        GameObject frame = Part("Frame", poster.transform, new Vector3(0, 1f, 0), new Vector3(1f, 0.7f, 0.02f));
        // NameToLayer reads the project's layer settings, so a layer named "Mellavio Images" must
        // be defined there.
        frame.layer = LayerMask.NameToLayer("Mellavio Images");
        ImageFrame imageFrame = frame.AddComponent<ImageFrame>();
        imageFrame.voidTexture = Blank();
        imageFrame.title = "Front";
        // The frame's material starts out showing the same blank texture that ImageFrame keeps as
        // its empty state.
        frame.GetComponent<Renderer>().sharedMaterial.mainTexture = imageFrame.voidTexture;
        // The clones stand in a row: the poster at x -2, the table at 0 and the shelf at 2.
        Instantiate(poster, new Vector3(-2, 0, 0));

        Instantiate(Product("Shelf", prefabs), new Vector3(2, 0, 0));

        // The two connectors are 0.2 wide with centres 0.6 apart, so there is a 0.4 gap between
        // them. Both colliders are triggers, so they report overlaps rather than blocking.
        GameObject connectorA = Make("Connector A", null, new Vector3(3, 0.5f, -1), new Vector3(0.2f, 0.2f, 0.2f), typeof(BoxCollider), typeof(Connector));
        GameObject connectorB = Make("Connector B", null, new Vector3(3.6f, 0.5f, -1), new Vector3(0.2f, 0.2f, 0.2f), typeof(BoxCollider), typeof(Connector));
        connectorA.GetComponent<BoxCollider>().isTrigger = connectorB.GetComponent<BoxCollider>().isTrigger = true;
        connectorB.GetComponent<Connector>().helperType = Connector.Helpers.quad;

        // Screen-space UI: positions are in pixels from the bottom left corner.
        Transform canvas = Make("Canvas", null, Vector3.zero, Vector3.one, typeof(RectTransform), typeof(Canvas)).transform;
        // Build Date sits near the bottom left corner, and the arrow sits at the bottom, 960
        // pixels across.
        Make("Build Date", canvas, new Vector3(100, 40, 0), Vector3.one, typeof(RectTransform), typeof(BuildDate));
        Make("Arrow", canvas, new Vector3(960, 100, 0), Vector3.one, typeof(RectTransform), typeof(Lean.Touch.LeanCanvasArrow));
        // The toggle near the top left corner is given to the RTSnapHelper on the Config object,
        // which holds the reference.
        config.GetComponent<RTSnapHelper>().snapToggle = Make("Snap Toggle", canvas, new Vector3(40, 1040, 0), Vector3.one, typeof(RectTransform), typeof(Toggle)).GetComponent<Toggle>();

        GameObject help = Make("Help Panel", canvas, new Vector3(960, 540, 0), Vector3.one, typeof(RectTransform), typeof(CanvasGroup), typeof(Image), typeof(CanvasGroupEffects));
        // With alpha 0 and blocksRaycasts off, the help panel is invisible and lets clicks pass
        // through until something raises them.
        help.GetComponent<CanvasGroup>().alpha = 0;
        help.GetComponent<CanvasGroup>().blocksRaycasts = false;

        // The panel starts at its hide position, 150 pixels past the left edge, and the show
        // position is 300 pixels to the right.
        IntePanel side = Make("Side Panel", canvas, new Vector3(-150, 540, 0), Vector3.one, typeof(RectTransform), typeof(IntePanel)).GetComponent<IntePanel>();
        side.showPosition = new Vector3(150, 540, 0);
        side.hidePosition = new Vector3(-150, 540, 0);

        // The brand panel mirrors the side panel: it starts at its hide position of 2070 pixels,
        // and the show position lies 300 pixels to the left.
        BrandPanel brand = Make("Brand Panel", canvas, new Vector3(2070, 540, 0), Vector3.one, typeof(RectTransform), typeof(BrandPanel)).GetComponent<BrandPanel>();
        brand.showPosition = new Vector3(1770, 540, 0);
        brand.hidePosition = new Vector3(2070, 540, 0);
        // Title and picture are children of the panel, so their positions are local to it: the
        // title sits 120 above the picture.
        brand.title = Make("Title", brand.transform, new Vector3(0, 120, 0), Vector3.one, typeof(RectTransform), typeof(Text)).GetComponent<Text>();
        brand.image = Make("Picture", brand.transform, Vector3.zero, Vector3.one, typeof(RectTransform), typeof(Image)).GetComponent<Image>();

        PhotoManager photo = new GameObject("Photo", typeof(PhotoManager)).GetComponent<PhotoManager>();
        // Photos use the same camera that the user steers in the scene.
        photo.photoCamera = cam;

        SceneLoader loader = new GameObject("Scene Loader", typeof(SceneLoader)).GetComponent<SceneLoader>();
        // The listener runs when the loader raises OnStartActions and then loads Second.
        loader.OnStartActions.AddListener(() => loader.LoadScene(Second));
    }

    /// <summary>The orbit, pan and zoom camera around a product; a UI graphic at the bottom left blocks its input.</summary>
    public static void BuildInte()
    {
        new GameObject("EventSystem", typeof(EventSystem));
        Camera cam = MainCamera(null, new Vector3(0, 2, -5));
        cam.transform.LookAt(new Vector3(0, 0.5f, 0));
        InteCamera inte = cam.gameObject.AddComponent<InteCamera>();
        // The pivot and the reset position both use the point the camera was just turned to face,
        // so orbiting starts centred on the product.
        inte.pivotPoint = inte.resetPosition = new Vector3(0, 0.5f, 0);
        inte.resetRotation = cam.transform.eulerAngles;
        // The distance from (0, 2, -5) to (0, 0.5, 0) is sqrt(1.5² + 5²) ≈ 5.22, which becomes
        // both the starting distance and the reset zoom.
        inte.resetZoom = inte.distance = Vector3.Distance(cam.transform.position, inte.pivotPoint);
        inte.doubleClickReset = true;
        Instantiate(Product("Chair", Prefabs()), Vector3.zero);
        Transform canvas = Make("Canvas", null, Vector3.zero, Vector3.one, typeof(RectTransform), typeof(Canvas)).transform;
        Make("Button", canvas, new Vector3(100, 40, 0), Vector3.one, typeof(RectTransform), typeof(Image));
    }

    /// <summary>A look-around camera at an angle, turned by touch gestures or the mouse.</summary>
    public static void BuildLook()
    {
        new GameObject("EventSystem", typeof(EventSystem));
        // The Lean Touch events are raised only from a LeanTouch component's Update, so each scene
        // driven by touch adds one of these objects.
        new GameObject("Lean Touch", typeof(LeanTouch));
        Camera cam = MainCamera(null, new Vector3(0, 1.6f, -3));
        cam.transform.rotation = Quaternion.Euler(20, 30, 0);
        TouchCameraLook look = cam.gameObject.AddComponent<TouchCameraLook>();
        // The reset rotation equals the starting rotation set just above, so a reset returns to
        // the opening view.
        look.resetRotation = new Vector3(20, 30, 0);
        look.resetZoom = 60;
        Instantiate(Product("Chair", Prefabs()), Vector3.zero);
    }

    /// <summary>A camera orbiting a product on a pivot.</summary>
    public static void BuildOrbit()
    {
        new GameObject("EventSystem", typeof(EventSystem));
        new GameObject("Lean Touch", typeof(LeanTouch));
        GameObject pivot = new GameObject("Pivot");
        pivot.transform.rotation = Quaternion.Euler(20, 45, 0);
        // The camera is a child 5 units behind the pivot, so turning the pivot orbits the camera
        // around it. resetZoom 5 matches that distance and lies within the 2 to 10 limits.
        MainCamera(pivot.transform, new Vector3(0, 0, -5));
        TouchCameraOrbit orbit = pivot.AddComponent<TouchCameraOrbit>();
        orbit.minZoom = 2;
        orbit.maxZoom = 10;
        orbit.resetRotation = new Vector3(20, 45, 0);
        orbit.resetZoom = 5;
        Instantiate(Product("Chair", Prefabs()), Vector3.zero);
    }

    /// <summary>A Cinemachine free-look rig around a product, moved by the mouse while Fire1 is held.</summary>
    public static void BuildFreeLook()
    {
        // The rig looks at this active clone, not at the inactive prefab.
        GameObject target = Instantiate(Product("Chair", Prefabs()), Vector3.zero);
        Camera cam = MainCamera(null, new Vector3(0, 1, -5));
        cam.gameObject.AddComponent<FreeLookUserInput>();
        // The free-look component is not added here; it is read from the camera object after
        // FreeLookUserInput is added.
        cam.GetComponent<Cinemachine.CinemachineFreeLook>().LookAt = target.transform;
    }

    /// <summary>
    /// The socket offset from a head's centre, and the length that the rod end extends past the
    /// rod's tip.
    /// </summary>
    public const float HeadSize = 0.097f;

    /// <summary>The frame configurator: one head to start, sockets to click, buttons that add rods.</summary>
    public static void BuildConfigurator()
    {
        // Default is Unity's built-in layer 0, so elements is the mask 1. The hover raycast below
        // tests elements, sockets on Hover and UI together.
        int elements = 1 << LayerMask.NameToLayer("Default"), hover = LayerMask.GetMask("Hover");
        new GameObject("EventSystem", typeof(EventSystem));
        new GameObject("Lean Touch", typeof(LeanTouch));
        new GameObject("Hover Raycast", typeof(HoverRaycast)).GetComponent<HoverRaycast>().raycastLayers = elements | hover | LayerMask.GetMask("UI");

        GameObject pivot = new GameObject("Camera Pivot");
        pivot.transform.rotation = Quaternion.Euler(30, 30, 0);
        // The camera is 4 units behind the pivot, which is the reset zoom set below.
        Camera cam = MainCamera(pivot.transform, new Vector3(0, 0, -4));
        TouchCameraOrbit orbit = pivot.AddComponent<TouchCameraOrbit>();
        orbit.minZoom = 1;
        orbit.maxZoom = 10;
        orbit.resetRotation = new Vector3(30, 30, 0);
        orbit.resetZoom = 4;
        // FocusFollowing moves this pivot toward the last element placed, so the orbit recentres
        // on new parts.
        pivot.AddComponent<FocusFollowing>();

        Transform prefabs = Prefabs();
        GameObject head = Make("Head", prefabs, Vector3.zero, Vector3.one, typeof(BoxCollider), typeof(cakeslice.Outline), typeof(HeadElement));
        head.GetComponent<BoxCollider>().size = Vector3.one * 0.1f;
        head.GetComponent<HeadElement>().elementsLayer = elements;
        head.GetComponent<HeadElement>().type = NorladorElement.Types.head;
        Make("Mesh", head.transform, Vector3.zero, Vector3.one * 0.1f, typeof(MeshRenderer));
        // One socket per face direction, so a head has six places where a rod can be attached.
        foreach (Vector3 axis in new[] { Vector3.right, -Vector3.right, Vector3.up, -Vector3.up, Vector3.forward, -Vector3.forward })
        {
            // Each socket sits HeadSize from the head's centre, for example at (0.097, 0, 0) on
            // +X. LookRotation turns its forward axis to point outward along the same direction.
            GameObject socket = Make("Socket " + axis, head.transform, axis * HeadSize, Vector3.one * 0.05f, typeof(MeshRenderer), typeof(BoxCollider));
            socket.transform.localRotation = Quaternion.LookRotation(axis);
            socket.layer = LayerMask.NameToLayer("Hover");
            // The sockets are drawn as a half-transparent blue, and their Hover layer keeps them
            // in the hover mask rather than the elements mask.
            socket.GetComponent<Renderer>().sharedMaterial.color = new Color(0.3f, 0.7f, 1f, 0.5f);
            socket.AddComponent<HoverObject>();
        }
        // Every rod end below clones this head component from the inactive prefab.
        NorladorElement headPrefab = head.GetComponent<HeadElement>();

        Transform virtualCanvas = Make("Virtual Canvas", null, Vector3.zero, Vector3.one, typeof(RectTransform), typeof(Canvas)).transform;
        virtualCanvas.GetComponent<Canvas>().renderMode = RenderMode.WorldSpace;
        virtualCanvas.GetComponent<Canvas>().worldCamera = cam;
        virtualCanvas.gameObject.AddComponent<VirtualCanvas>();

        // The buttons stand 40 apart on the virtual canvas, so each is less than 40 high.
        var buttonSize = new Vector2(160, 36);
        // Each tuple holds the object name, the element type and the length along Z. The custom
        // rod starts at length 1.
        var rods = new[] { ("Rod 1000", NorladorElement.Types.rod1000, 1f), ("Rod 1495", NorladorElement.Types.rod1495, 1.495f), ("Rod Custom", NorladorElement.Types.rodOther, 1f) };
        for (int i = 0; i < rods.Length; i++)
        {
            GameObject rod = Make(rods[i].Item1, prefabs, Vector3.zero, new Vector3(1, 1, rods[i].Item3), typeof(BoxCollider), typeof(cakeslice.Outline), typeof(RodElement));
            rod.GetComponent<RodElement>().type = rods[i].Item2;
            BoxCollider trigger = rod.GetComponent<BoxCollider>();
            trigger.isTrigger = true;
            // The trigger and the mesh span local Z 0 to 1, so the rod's Z scale turns them into
            // its length: 0 to 1.495 for Rod 1495.
            trigger.center = new Vector3(0, 0, 0.5f);
            trigger.size = new Vector3(0.04f, 0.04f, 1);
            Make("Mesh", rod.transform, new Vector3(0, 0, 0.5f), new Vector3(0.04f, 0.04f, 1), typeof(MeshRenderer));
            // The rod's scale multiplies local Z. For Rod 1495, the end sits at 1 + 0.097 / 1.495
            // ≈ 1.0649 local, or 1.592 in world length: HeadSize past the tip, where a head's
            // centre belongs.
            HeadChecker end = Make("End", rod.transform, new Vector3(0, 0, 1 + HeadSize / rods[i].Item3), Vector3.one, typeof(HeadChecker)).GetComponent<HeadChecker>();
            end.prefab = headPrefab;
            end.elementsLayer = elements;

            // The add buttons stand at y 0, 40 and 80 on the virtual canvas, and Delete stands at
            // -40. Being 36 high, neighbouring buttons have 4 units between them.
            ButtonAdd add = Make("Add " + rods[i].Item1, virtualCanvas, new Vector3(0, 40 * i, 0), Vector3.one, typeof(RectTransform), typeof(Image), typeof(ButtonAdd)).GetComponent<ButtonAdd>();
            add.GetComponent<RectTransform>().sizeDelta = buttonSize;
            // The button clones the rod's element from the inactive prefab and uses the same
            // elements and hover masks as the heads and the raycaster.
            add.prefab = rod.GetComponent<RodElement>();
            add.elementsLayer = elements;
            add.hoverLayer = hover;
        }
        Make("Delete", virtualCanvas, new Vector3(0, -40, 0), Vector3.one, typeof(RectTransform), typeof(Image), typeof(ButtonDelete))
            .GetComponent<RectTransform>().sizeDelta = buttonSize;

        // A single live head at the origin is where the frame begins.
        Instantiate(head, Vector3.zero);

        Transform ui = Make("UI", null, Vector3.zero, Vector3.one, typeof(RectTransform), typeof(Canvas)).transform;
        // With raycastTarget off, UI raycasts skip the parts list, so it never catches the pointer
        // meant for the scene or the buttons.
        Make("Parts List", ui, new Vector3(200, 900, 0), new Vector3(1, 1, 1), typeof(RectTransform), typeof(Text), typeof(UsedElementsDisplay))
            .GetComponent<Text>().raycastTarget = false;
    }
}
