/*
 * Adapts the runtime selection to image frames and their handles. A click on a frame is rewritten
 * to select the frame's handle, and a click on anything else selects that object's root. Selection
 * changes become static ImageFrameSelected events. On hotkeys it either opens a file browser and
 * loads a new picture into the selected frame, or clears the frame, deleting ordinary selections
 * instead. Frame actions read the first selected object, walk up to its ImageFrame and report
 * edits through ImageFrameChanged.
 */
using System.Collections.Generic;
using UnityEngine;
using RLD;

public class RTObjectSelectionHelper : MonoSingleton<RTObjectSelectionHelper>
{
    public static event System.Action<ImageFrame> ImageFrameSelected;
    public static event System.Action<ImageFrame> ImageFrameChanged;

    [SerializeField]
    private Hotkeys _deleteSelectionShortcut = new Hotkeys("Delete selection (except ImageFrame)", new HotkeysStaticData { CanHaveMouseButtons = false }) { UseStrictMouseCheck = false, UseStrictModifierCheck = false, Key = KeyCode.Delete };

    [SerializeField]
    private Hotkeys _changeImageShortcut = new Hotkeys("Change image in current ImageFrame", new HotkeysStaticData { CanHaveMouseButtons = false }) { UseStrictMouseCheck = false, UseStrictModifierCheck = true, LCtrl = true, Key = KeyCode.Return };

    void Start()
    {
        MonoSingleton<RTObjectSelection>.Get.PreSelectCustomize += OnPreSelectCustomize;
        MonoSingleton<RTObjectSelection>.Get.SelectionChanged += SelectionChanged;
    }

    void Update()
    {
        if (_changeImageShortcut.IsActiveInFrame(true) && IsImageFrame())
        {
            ChangeImageFrame();
        }

        if (_deleteSelectionShortcut.IsActiveInFrame(true))
        {
            if (IsImageFrame())
            {
                ClearImageFrame();
            }
            else
            {
                MonoSingleton<RTObjectSelection>.Get.Delete();
            }
        }
    }

    public void ClearImageFrame()
    {
        // Update only calls this after IsImageFrame has confirmed that exactly one object is
        // selected.
        GameObject go = MonoSingleton<RTObjectSelection>.Get.SelectedObjects[0];
        // The selection may be the frame or its handle, a child of the frame.
        ImageFrame imageFrame = go.GetComponentInParent<ImageFrame>();
        if (imageFrame)
        {
            imageFrame.Clear();
            if (ImageFrameChanged != null)
                ImageFrameChanged(imageFrame);
        }
    }

    public void ChangeImageFrame()
    {
        Crosstales.FB.ExtensionFilter[] extensions = new Crosstales.FB.ExtensionFilter[] { new Crosstales.FB.ExtensionFilter("Image Files", "png", "jpg", "jpeg") };
        string newPath = Crosstales.FB.FileBrowser.OpenSingleFile("Plik graficzny", "", extensions);
        if (!string.IsNullOrEmpty(newPath))
        {
            Debug.Log("NewPath: " + newPath);

            // The frame is found before loading and captured by the callback, so the picture goes
            // to this frame even if the selection changes meanwhile.
            GameObject go = MonoSingleton<RTObjectSelection>.Get.SelectedObjects[0];
            ImageFrame frame = go.GetComponentInParent<ImageFrame>();

            var opt = new LLOptions()
                .setOnLoad(
                    (tex) => {
                        this.OnImageLoad(tex, frame);
                    }
                )
                .setUseCacheAsBackup(true);

            // When loading completes, the callback hands the texture to OnImageLoad, which applies
            // it and raises ImageFrameChanged.
            LeanLoader.load(newPath, opt);
        }
    }

    public void ResetImageFrame()
    {
        GameObject go = MonoSingleton<RTObjectSelection>.Get.SelectedObjects[0];
        ImageFrame imageFrame = go.GetComponentInParent<ImageFrame>();
        if (imageFrame)
        {
            imageFrame.Reset();
        }
    }

    void OnImageLoad(Texture2D tex, ImageFrame frame)
    {
        Debug.Log("ImageLoad( " + tex.width + "x" + tex.height + " )");
        // The frame may have been destroyed while the picture loaded, and Unity's null check then
        // skips it.
        if (frame)
        {
            frame.SetImage(tex);
            if (ImageFrameChanged != null)
                ImageFrameChanged(frame);
        }
    }

    public bool IsImageFrame()
    {
        // True only for a single selected object on the image or handle layer, so a
        // multi-selection always falls through to plain deletion.
        return MonoSingleton<RTObjectSelection>.Get.NumSelectedObjects == 1 && (
            MonoSingleton<RTObjectSelection>.Get.SelectedObjects[0].layer == LayerMask.NameToLayer("Mellavio Images") || 
            MonoSingleton<RTObjectSelection>.Get.SelectedObjects[0].layer == LayerMask.NameToLayer("Mellavio Handle"));
    }

    void OnPreSelectCustomize(ObjectPreSelectCustomizeInfo customizeInfo, List<GameObject> toBeSelected)
    {
        // Only click selections are rewritten. Any other selection reason switches
        // entire-hierarchy selection back on.
        if (customizeInfo.SelectReason == ObjectSelectReason.Click || customizeInfo.SelectReason == ObjectSelectReason.ClickAppend)
        {
            // Entire-hierarchy selection is switched off so the objects chosen below are selected
            // as they are, without being expanded.
            Singleton<ObjectSelectEntireHierarchy>.Get.SetActive(false);
            HashSet<GameObject> out_selectThese = new HashSet<GameObject>();

            Debug.Log("ToBeSelected(" + toBeSelected[0].name + ")");

            // Only the first clicked object is considered. A frame selects its handle if it has
            // one, and otherwise, like any other object, the root of its hierarchy.
            GameObject selObj = toBeSelected[0];

            if (selObj.layer == LayerMask.NameToLayer("Mellavio Handle"))
            {
                out_selectThese.Add(selObj);
            }
            else if (selObj.layer == LayerMask.NameToLayer("Mellavio Images"))
            {
                ImageHandle handle = selObj.GetComponentInChildren<ImageHandle>();
                if (handle)
                {
                    out_selectThese.Add(handle.gameObject);
                }
                else
                {
                    out_selectThese.Add(selObj.transform.root.gameObject);
                }
            }
            else
            {
                out_selectThese.Add(selObj.transform.root.gameObject);
            }

            foreach (GameObject go in out_selectThese)
            {
                Debug.Log("\t→ " + go);
            }

            customizeInfo.SelectThese(out_selectThese);
        }
        else
        {
            Singleton<ObjectSelectEntireHierarchy>.Get.SetActive(true);
        }
    }

    void SelectionChanged(ObjectSelectionChangedEventArgs args)
    {
        Debug.Log("SelectionChanged(" + args.ObjectsWhichWereSelected.Count + ")");
        // The handle copy also carries this tag, cloned from its frame, so selecting it reports
        // the parent frame. Any other selection sends null so listeners hide.
        if (args.ObjectsWhichWereSelected.Count == 1 && args.ObjectsWhichWereSelected[0].tag == "ImageFrame")
        {
            Debug.Log("Selected(" + args.ObjectsWhichWereSelected[0] + ")");
            ImageFrame frame = args.ObjectsWhichWereSelected[0].GetComponentInParent<ImageFrame>();
            if (ImageFrameSelected != null)
                ImageFrameSelected(frame);
        }
        else
        {
            if (ImageFrameSelected != null)
                ImageFrameSelected(null);
        }
    }
}
