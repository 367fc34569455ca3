// Stand-in for Cinemachine's free look: each frame its X and Y axes move by
// CinemachineCore.GetInputAxis, and the camera on the same object orbits its LookAt target.
using UnityEngine;

namespace Cinemachine
{
    public static class CinemachineCore
    {
        public delegate float AxisInputDelegate(string axisName);
        public static AxisInputDelegate GetInputAxis = Input.GetAxis;

        static CinemachineCore() { Engine.Resetting += () => GetInputAxis = Input.GetAxis; }
    }

    [System.Serializable]
    public struct AxisState
    {
        public float Value;
        public float m_MaxSpeed;
        public string m_InputAxisName;
        public AxisState(float maxSpeed, string inputAxisName) { Value = 0; m_MaxSpeed = maxSpeed; m_InputAxisName = inputAxisName; }
    }

    public class CinemachineFreeLook : MonoBehaviour
    {
        public Transform LookAt;
        public float m_Radius = 5f;
        /// <summary>Degrees about the target; speed in degrees per second at full input.</summary>
        public AxisState m_XAxis = new AxisState(300f, "Mouse X");
        /// <summary>0 (below) to 1 (above); speed in units per second at full input.</summary>
        public AxisState m_YAxis = new AxisState(2f, "Mouse Y") { Value = 0.5f };

        void LateUpdate()
        {
            m_XAxis.Value = Mathf.Repeat(m_XAxis.Value + CinemachineCore.GetInputAxis(m_XAxis.m_InputAxisName) * m_XAxis.m_MaxSpeed * Time.deltaTime, 360f);
            m_YAxis.Value = Mathf.Clamp01(m_YAxis.Value + CinemachineCore.GetInputAxis(m_YAxis.m_InputAxisName) * m_YAxis.m_MaxSpeed * Time.deltaTime);
            if (!LookAt) return;
            float pitch = Mathf.Lerp(-60f, 60f, m_YAxis.Value);
            transform.position = LookAt.position + Quaternion.Euler(pitch, m_XAxis.Value, 0) * new Vector3(0, 0, -m_Radius);
            transform.LookAt(LookAt.position);
        }
    }
}
