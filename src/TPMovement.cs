using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Cinemachine;

public class TPMovement : MonoBehaviour
{
    public float speedMovement = 6f; //set speed movement character
    private CharacterController CCPlayer;
    public Transform cam; //main camera
    public Camera camMain;
    public float smoothDirect = 0.1f;
    public float jumpHeight = 8f; //set jump heigh character
    public float gravity = -9.81f; //float gravity 
    public float groundDistance = 0.1f; //ground check raduis
    private float originalHeight;
    private float smoothVelocity;
    private Animator anim;
    public Transform groundCheck; //ground checker positon
    public LayerMask groundMask;
    private bool isGrounded;
    private Vector3 velocity;

    private float timerSlide = 2f;
    private float heightSlide;
    private bool isSliding;
    // Start is called before the first frame update
    void Start()
    {
        CCPlayer = GetComponent<CharacterController>();
        anim = GetComponent<Animator>();
        originalHeight = CCPlayer.height;
        // The slide uses half the standing height, so a height of 2 becomes 1.
        heightSlide = CCPlayer.height / 2;
    }


    private void Update()
    {
        isGrounded = Physics.CheckSphere(groundCheck.position, groundDistance, groundMask);
        // A small downward pull keeps the controller against the ground instead of building up
        // fall speed while grounded.
        if (isGrounded && velocity.y < 0f)
        {
            velocity.y = -2f;
        }


        Vector3 direction = targetPointMovement();

        

        if (direction.magnitude >= 0.1f) //moving condition
        {
            // direction is already relative to the camera, so its yaw is not added again.
            float targetAngle = Mathf.Atan2(direction.x, direction.z) * Mathf.Rad2Deg;
            float angle = Mathf.SmoothDampAngle(transform.eulerAngles.y, targetAngle, ref smoothVelocity, smoothDirect);
            transform.rotation = Quaternion.Euler(0f, angle, 0f);
            
            Vector3 moveDir = Quaternion.Euler(0f, targetAngle, 0f) * Vector3.forward; //vektor to obtain the direction of motion
            CCPlayer.Move(moveDir.normalized * speedMovement * Time.deltaTime); 
            anim.SetBool("isRunning", true);

            if (Input.GetButtonDown("Jump") && isGrounded)
            {
                anim.SetTrigger("isJumRun");
                // Takeoff speed from v = sqrt(-2gh): jumpHeight 8 with gravity -9.81 gives about
                // 12.5 units/s upward.
                velocity.y = Mathf.Sqrt(jumpHeight * -2f * gravity);
            }else if (Input.GetKeyDown(KeyCode.LeftShift) && !isSliding)
            {
                // A slide only starts while moving, and not while another slide runs, so no earlier
                // coroutine restores full height mid-slide.
                isSliding = true;
                StartCoroutine(check());
                
            }
            // Vertical velocity is moved separately from the horizontal step, so gravity runs
            // every frame in both branches.
            velocity.y += gravity * Time.deltaTime;
            CCPlayer.Move(velocity * Time.deltaTime);
        }else
        {
            if (Input.GetButtonDown("Jump") && isGrounded)
            {
                anim.SetTrigger("isJumpIdle");
                velocity.y = Mathf.Sqrt(jumpHeight * -2f * gravity);
            }

            velocity.y += gravity * Time.deltaTime;
            CCPlayer.Move(velocity * Time.deltaTime);
            anim.SetBool("isRunning", false);
        }
        
    }

    Vector3 targetPointMovement()
    {
        float horizontal = Input.GetAxisRaw("Horizontal");
        float vertical = Input.GetAxisRaw("Vertical");

        // Uses the camera's full forward, pitch included; only the x and z parts feed the facing
        // angle.
        Vector3 forward = vertical * camMain.transform.forward;
        forward += horizontal * camMain.transform.right;

        return forward;
    }

    IEnumerator check()
    {
        
        if (isSliding)
        {
            CCPlayer.height = heightSlide;
            anim.SetTrigger("isRunSlide");
        }
        yield return new WaitForSeconds(timerSlide);

        isSliding = false;
        CCPlayer.height = originalHeight;
        
    }

}
