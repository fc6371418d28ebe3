using UnityEngine;

public class CameraThirdPerson : MonoBehaviour
{
    [SerializeField] private Transform lookAt; // acuan untuk lihat sekeliling
    [SerializeField] private Transform camTransform; // acuan untuk posisi kamera
    [SerializeField] private float distance = 2f; // jarak kamera dengan objek

    private float currentX = 0f;
    private float currentY = 0f;

    [SerializeField] private float sensivityX = 8f; // sensitivity mouse
    [SerializeField] private float sensivityY = 2f; // sensitivity mouse

    [SerializeField] private Camera cam;

    private const float Y_ANGLE_MIN = 0f;
    private const float Y_ANGLE_MAX = 50f;

    private void Start() 
    {
        // The inspector value is always replaced by this object's own transform.
        camTransform = transform;
        cam = GetComponentInParent<Camera>(); // ngambil komponen camera
    }

    private void Update() 
    {
        if(Input.GetAxis("Mouse X") != 0) // mouse ke kiri kanan
        {
            currentX += Input.GetAxis("Mouse X") * sensivityX * 
                        PlayerPrefs.GetFloat("sens", 1f); // gerak mouse kanan ke kiri
        }

        if(Input.GetAxis("Mouse Y") != 0) 
        {
            currentY += Input.GetAxis("Mouse Y") * sensivityY * 
                        PlayerPrefs.GetFloat("sens", 1f) * -1; // gera mouse atas ke bawah
            // Pitch is clamped to 0–50 degrees only when vertical input arrives. The Y term is
            // negated, so moving the mouse up lowers the pitch.
            currentY = Mathf.Clamp(currentY, Y_ANGLE_MIN, Y_ANGLE_MAX); // agar tidak melihat ke arah bawah
        }

    }

    /// <summary>
    /// Positioning runs in LateUpdate so it uses the target's position after every Update this
    /// frame.
    /// </summary>
    private void LateUpdate()
    {
        Vector3 dir = new Vector3(0,0,-distance);
        // Pitch comes from currentY and yaw from currentX. Rotating a point distance units behind
        // the target makes the camera orbit lookAt at a fixed radius.
        Quaternion rotation = Quaternion.Euler(currentY, currentX, 0);
        camTransform.position = lookAt.position + rotation * dir;
        camTransform.LookAt(lookAt.position); // arah kamera selalu melihat objek
    }
}
