/*
 * Child object that the transform gizmo moves and scales to pan and zoom its parent frame's image.
 * It accepts only offset and scale drags. After each transform it flattens the result onto the
 * frame's plane: z position 0, z scale 1, and rotation only about z.
 */
using UnityEngine;
using RLD;

public class ImageHandle : MonoBehaviour, RLD.IRTTransformGizmoListener
{
    ImageFrame frame;

    void Start()
    {
        frame = GetComponentInParent<ImageFrame>();
    }

    public void Reset()
    {
        transform.localPosition = Vector3.zero;
        transform.localScale = Vector3.one;
        transform.localEulerAngles = Vector3.zero;
    }

    public bool OnCanBeTransformed(RLD.Gizmo transformGizmo)
    {
        // Any other drag channel, such as rotation, is refused.
        return transformGizmo.ActiveDragChannel == GizmoDragChannel.Offset || transformGizmo.ActiveDragChannel == GizmoDragChannel.Scale;
    }

    public void OnTransformed(RLD.Gizmo transformGizmo)
    {
        ApplyRestrictions();
    }

    void ApplyRestrictions()
    {
        Vector3 localPosition = transform.localPosition;
        localPosition.z = 0f;
        transform.localPosition = localPosition;

        Vector3 localScale = transform.localScale;
        localScale.z = 1f;
        transform.localScale = localScale;

        Vector3 localRotation = transform.localEulerAngles;
        localRotation.x = 0f;
        localRotation.y = 0f;
        transform.localEulerAngles = localRotation;
    }
}
