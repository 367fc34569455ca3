/*
 * Moves the selection by a distance typed into a UI field along one of three directions.
 */
using UnityEngine;
using RLD;

public class RTObjectSelectionTranslate : MonoBehaviour
{

    public void Translate(string val, Vector3 direction)
    {
        if (MonoSingleton<RTObjectSelection>.Get.SelectedObjects.Count <= 0)
            return;

        float value = 0;
        if (float.TryParse(val, out value))
        {
            // Only the topmost selected objects are moved, so a selected child is not moved a
            // second time along with its parent.
            foreach (GameObject selectedObject in GameObjectEx.FilterParentsOnly(MonoSingleton<RTObjectSelection>.Get.SelectedObjects))
            {
                // Transform.Translate defaults to local space, so the direction follows each
                // object's own rotation.
                selectedObject.transform.Translate(value * direction);
            }
        }
        else
        {
            Debug.LogWarning("Translate Failed: value isn't float");
        }
    }

    public void TranslateX(string val)
    {
        Translate(val, Vector3.right);
    }

    public void TranslateY(string val)
    {
        Translate(val, Vector3.up);
    }

    public void TranslateZ(string val)
    {
        Translate(val, Vector3.forward);
    }
}
