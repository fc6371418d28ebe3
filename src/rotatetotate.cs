using UnityEngine;
using UnityEngine.UI;

public class rotatetotate : MonoBehaviour
{

    RectTransform rectComponent;
    Image imageComp;
    bool up = false;
    
    public float rotateSpeed = 200f;
    // Start is called before the first frame update
    void Start()
    {
        rectComponent = GetComponent<RectTransform>();
        imageComp = rectComponent.GetComponent<Image>();
    }

    // Update is called once per frame
    void Update()
    {
        // Degrees per second are scaled by frame time, so the spin doesn't depend on frame rate:
        // 200 gives 200° per second.
        float rotate = rotateSpeed * Time.deltaTime;
        rectComponent.Rotate(0, 0, rotate);
    }
}
