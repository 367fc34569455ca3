/*
 * Mesh that takes over on screen from its siblings while its parent is dragged with
 * object-to-object snapping. Its renderer is off by default. When such a session starts and this
 * object or its parent is selected, every sibling is deactivated and this renderer is shown. When
 * the session ends the siblings come back and the renderer is hidden again, and other kinds of
 * manipulation session are ignored.
 */
using UnityEngine;
using RLD;

public class MellavioSimple : MonoBehaviour
{
    void OnEnable()
    {
        MonoSingleton<RTObjectSelection>.Get.ManipSessionBegin += SessionBegin;
        MonoSingleton<RTObjectSelection>.Get.ManipSessionEnd += SessionEnd;
        gameObject.GetComponent<Renderer>().enabled = false;
    }

    void OnDisable()
    {
        // The selection singleton may already be destroyed when this runs during teardown, so
        // unsubscribing is guarded by Unity's null check.
        if (MonoSingleton<RTObjectSelection>.Get)
        {
            MonoSingleton<RTObjectSelection>.Get.ManipSessionBegin -= SessionBegin;
            MonoSingleton<RTObjectSelection>.Get.ManipSessionEnd -= SessionEnd;
        }
    }

    void SessionBegin(ObjectSelectionManipSession session)
    {
        if (session != ObjectSelectionManipSession.Object2ObjectSnap)
            return;

        // Requires a parent, because transform.parent is read here and below without a null check.
        bool isSelected = MonoSingleton<RTObjectSelection>.Get.IsObjectSelected(gameObject) || MonoSingleton<RTObjectSelection>.Get.IsObjectSelected(transform.parent.gameObject);
        Debug.Log("SessionBegin.isSelected(" + isSelected + ")");
        if (!isSelected)
            return;

        Transform parent = transform.parent;
        foreach (Transform c in parent)
        {
            if (c.gameObject == gameObject)
                continue;

            c.gameObject.SetActive(false);
        }

        gameObject.GetComponent<Renderer>().enabled = true;
    }

    void SessionEnd(ObjectSelectionManipSession session)
    {
        if (session != ObjectSelectionManipSession.Object2ObjectSnap)
            return;

        bool isSelected = MonoSingleton<RTObjectSelection>.Get.IsObjectSelected(gameObject) || MonoSingleton<RTObjectSelection>.Get.IsObjectSelected(transform.parent.gameObject);
        Debug.Log("SessionEnd.isSelected(" + isSelected + ")");
        if (!isSelected)
            return;

        Transform parent = transform.parent;
        foreach (Transform c in parent)
        {
            if (c.gameObject == gameObject)
                continue;

            c.gameObject.SetActive(true);
        }

        gameObject.GetComponent<Renderer>().enabled = false;
    }
}
