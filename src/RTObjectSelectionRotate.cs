/*
 * Rotates the selection about its group centre by an angle typed into a UI field, with one entry
 * point for each axis.
 */
using UnityEngine;
using RLD;

public class RTObjectSelectionRotate : MonoBehaviour
{

    public void Rotate(string val, Axis axis)
    {
        float value = 0;
        // Text that is not a number only logs a warning.
        if (float.TryParse(val, out value))
        {
            MonoSingleton<RTObjectSelection>.Get.Rotate(axis, value, ObjectRotationPivot.GroupCenter);
        }
        else
        {
            Debug.LogWarning("Rotate Failed: value isn't float");
        }
    }

    public void RotateX(string val)
    {
        Rotate(val, Axis.X);
    }
    
    public void RotateY(string val)
    {
        Rotate(val, Axis.Y);
    }
    
    public void RotateZ(string val)
    {
        Rotate(val, Axis.Z);
    }
}
