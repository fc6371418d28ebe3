/*
 * Lets the mouse turn the FreeLook camera only while the right button is held, by setting or
 * clearing its input axis names each frame.
 */
using UnityEngine;
using Cinemachine;
public class TPCamAxis : MonoBehaviour
{
    public CinemachineFreeLook cameraLook;
    public float sensivityMouse;

    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButton(1))
        {
            cameraLook.m_XAxis.m_InputAxisName = "Mouse X";
        }
        else
        {
            cameraLook.m_YAxis.m_InputAxisName = "";
            cameraLook.m_XAxis.m_InputAxisName = "";
        }
    }

    
}
