using UnityEngine;

public class Billboard : MonoBehaviour
{
    private Transform mainCameraTransform;
    public GameObject player; // send object player, for hide if player hide
    // Start is called before the first frame update
    void Start()
    {

        mainCameraTransform = Camera.main.transform;
    }

    private void LateUpdate()
    {
        if (player.activeInHierarchy)
        {
            // Copies the camera's rotation instead of aiming at its position, so every tag stays
            // parallel to the screen.
            transform.LookAt(transform.position +  mainCameraTransform.rotation * Vector3.forward, mainCameraTransform.rotation * Vector3.up);
        }
    }

}
