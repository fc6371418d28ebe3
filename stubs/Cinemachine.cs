// Stand-in for Cinemachine: the free-look camera's two axes and the input axis each reads.
using UnityEngine;

namespace Cinemachine
{
    public struct AxisState
    {
        public string m_InputAxisName;
    }

    public class CinemachineFreeLook : Behaviour
    {
        public AxisState m_XAxis = new AxisState { m_InputAxisName = "Mouse X" };
        public AxisState m_YAxis = new AxisState { m_InputAxisName = "Mouse Y" };
    }
}
