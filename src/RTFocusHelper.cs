/*
 * Points the focus camera at the world bounding box of the whole current selection.
 */
using UnityEngine;
using RLD;

public class RTFocusHelper : MonoBehaviour
{
    public void Focus()
    {
        AABB theAABB = MonoSingleton<RTObjectSelection>.Get.GetWorldAABB();

        // focus this bounding box
        MonoSingleton<RTFocusCamera>.Get.Focus(theAABB);
    }



}
