/*
 * Feeds Cinemachine's global input hook so the free-look camera turns with the mouse only while
 * Fire1 is held.
 */
using UnityEngine;
using Cinemachine;

[RequireComponent(typeof(CinemachineFreeLook))]
public class FreeLookUserInput : MonoBehaviour
{
    CinemachineFreeLook freeLook;
    bool freeLookActive;

    private void Start()
    {
        CinemachineCore.GetInputAxis = GetInputAxis;
        freeLook = GetComponent<CinemachineFreeLook>();
    }

    private void Update()
    {
        freeLookActive = Input.GetButton("Fire1");
    }
    float GetInputAxis(string axisName)
    {
        // Any axis name other than Mouse Y reads Mouse X.
        if (freeLookActive)
            return Input.GetAxis(axisName == "Mouse Y" ? "Mouse Y" : "Mouse X");
        return 0;
    }
}
