/*
 * Controls a locally driven character with stamina and immunity bars, orb pickups and tutorial
 * steps. Update latches key presses, and FixedUpdate hands them to DirectUpdate, which moves the
 * character relative to the main camera and then runs JumpingAndLanding. The grounded state used
 * for jumping comes from the collision callbacks, which keep a list of colliders touched from
 * below. Stamina drains while Shift sprints and regrows after 3.5 s without sprinting. Immunity
 * drains inside an Arena trigger and regrows in a BlueArea. Trigger callbacks handle F-key
 * pickups, start coroutines that respawn orbs and time their effects, and report progress through
 * UIControllerSG's ProgressTutor flags and CompleteTask.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class PlayerControllerSG : MonoBehaviour
{    
    /// <summary>
    /// Static, so every instance and any other class share one stamina value; Start resets it to
    /// maxStamina.
    /// </summary>
    public static float currentStamina { get; set; }
    /// <summary>
    /// Immunity in the range 0 to maxImmun, lowered in an Arena trigger and raised in a BlueArea or
    /// by an OrbImmun pickup.
    /// </summary>
    public float currentImmun { get; set; }
    public float tempImmun { get; set; }

    public GameObject panelHUD;
    /// <summary>
    /// Prompts shown while the character is inside an orb or FreeBlue trigger, and hidden on exit
    /// or after a pickup.
    /// </summary>
    [SerializeField] private GameObject OrbInfoPress, FreeInfoPress;
    [SerializeField] private TextMeshProUGUI OrbAbilitiesInfo;

    [SerializeField] private Animator m_animator = null;
    [SerializeField] private Rigidbody m_rigidBody = null;
    [Header("MOVEMENT")]
    [SerializeField] private float m_moveSpeed = 2.15f;
    [SerializeField] private float m_jumpForce = 4f;
    /// <summary>
    /// Smoothed vertical and horizontal input, which each physics step moves toward the raw axis
    /// values.
    /// </summary>
    private float m_currentV = 0f;
    private float m_currentH = 0f;

    /// <summary>
    /// Lerp/Slerp factor per second; with a 0.02 s step it gives t = 0.2, so each step closes a
    /// fifth of the gap to the target.
    /// </summary>
    private readonly float m_interpolation = 10f;
    /// <summary>
    /// Sprint multiplier on the raw axes: a full axis of 1 becomes 1.7, which raises both the
    /// distance moved and the MoveSpeed animator value.
    /// </summary>
    private readonly float m_walkScale = 1.7f;
    private Vector3 m_currentDirection = Vector3.zero;

    /// <summary>
    /// Time of the last jump impulse; JumpingAndLanding refuses another jump until
    /// m_minJumpInterval seconds have passed.
    /// </summary>
    private float m_jumpTimeStamp = 0f;
    private float m_minJumpInterval = 0.25f;
    /// <summary>
    /// Set in Update and cleared at the end of every FixedUpdate, so a press only counts for the
    /// next physics step.
    /// </summary>
    private bool m_jumpInput = false;
    private bool m_punchInput = false;
    private bool m_actionInput = false;
    /// <summary>
    /// Copy of the F press for the current physics step, read by OnTriggerStay.
    /// </summary>
    private bool m_actionThisStep = false;

    private bool m_wasGrounded;
    private bool m_isGrounded;
    /// <summary>
    /// Colliders the character currently rests on. m_isGrounded turns false only when this list
    /// empties.
    /// </summary>
    private List<Collider> m_collisions = new List<Collider>();
    /// <summary>
    /// Falls back to an Animator and Rigidbody on the same GameObject when none are assigned in the
    /// inspector.
    /// </summary>
    private void Awake()
    {
        if (!m_animator) { m_animator = gameObject.GetComponent<Animator>(); }
        if (!m_rigidBody) { m_rigidBody = gameObject.GetComponent<Rigidbody>(); }
    }

    #region Stamina
    [Header("STAMINA")]
    [SerializeField] private Slider staminaBar;
    [SerializeField] private TextMeshProUGUI staminaBarText;
    [SerializeField] private Image staminaBarColor;

    private float maxStamina = 100f;
    /// <summary>
    /// Seconds since sprinting last stopped; regeneration waits until it reaches 3.5.
    /// </summary>
    private float tempCount = 0f;
    #endregion Stamina
    #region Immun
    [Header("IMMUN")]
    [SerializeField] private Slider ImmunBar;
    [SerializeField] private Slider ImmunBarOther;
    [SerializeField] private TextMeshProUGUI ImmunBarText;
    [SerializeField] private Image ImmunBarColor;
    private float maxImmun = 100f;
    /// <summary>
    /// While true, the Arena trigger stops draining immunity. OrbImmun sets it and DisEffectOrb
    /// clears it.
    /// </summary>
    private bool ImmunAbilities;
    #endregion Immun
    #region Busted
    [SerializeField] public GameObject imgBusted;
    public static PlayerController instance;
    #endregion Busted

    private bool canAttack;
    private int idTempEnemy;

    public Billboard nametagBillboard;
    [SerializeField] public Transform[] location;
    [SerializeField] public GameObject friend;
    #region Start Method & Update Method
    /// <summary>
    /// Locks the cursor and starts both stats full. Only the stamina slider gets its maxValue here.
    /// </summary>
    void Start()
    {
        Cursor.lockState = CursorLockMode.Locked;
        ImmunBarOther.value = maxStamina;
        currentStamina = maxStamina;
        currentImmun = maxImmun;
        staminaBar.maxValue = maxStamina;
        staminaBar.value = maxStamina;
    }
    void Update()
    {
        // GetKey rather than GetKeyDown, so holding Space keeps asking for a jump every frame
        // until the cooldown and grounded checks allow one.
        if (!m_jumpInput && Input.GetKey(KeyCode.Space))
        {
            m_jumpInput = true;
        }

        // F is latched the same way and handed to one physics step, whose trigger callbacks read it.
        if (Input.GetKeyDown(KeyCode.F))
        {
            m_actionInput = true;
        }

        // The punch flag clears whenever base layer 0 of the Animator is not in the Punch state.
        if (!m_animator.GetCurrentAnimatorStateInfo(0).IsName("Punch"))
        {
            m_punchInput = false;
        }
    }
    void FixedUpdate()
    {
        // Copying and then clearing makes one F press act for exactly one physics step, even when
        // several steps run in a frame.
        m_actionThisStep = m_actionInput;
        m_actionInput = false;
        m_animator.SetBool("Grounded", m_isGrounded);

        DirectUpdate();

        // Stored after DirectUpdate, so the next step's JumpingAndLanding compares the previous
        // grounded state with the new one.
        m_wasGrounded = m_isGrounded;
        m_jumpInput = false;
    }

    #endregion Start Method & Update Method
    #region Movement
    /// <summary>
    /// Does nothing while m_punchInput is set, so the character neither moves, jumps nor spends
    /// stamina during a punch.
    /// </summary>
    private void DirectUpdate()
    {
        if (m_punchInput) return;
        float v = Input.GetAxis("Vertical");
        float h = Input.GetAxis("Horizontal");
        Transform camera = Camera.main.transform;

        // Sprinting needs more than 1 stamina, so it stops before the bar reaches zero.
        if (Input.GetKey(KeyCode.LeftShift) && currentStamina > 1)
        {
            tempCount = 0;
            // Drains 20 per second, so a full bar of 100 lasts about 5 s of sprinting.
            UseStaminaImmun(20f, true, currentStamina);
            v *= m_walkScale;
            h *= m_walkScale;
        }
        else
        {
            // After 3.5 s without sprinting, stamina regrows at 10 per second, so an empty bar
            // needs another 10 s to fill.
            tempCount += Time.deltaTime;
            if (tempCount >= 3.5f)
            {
                RegenStaminaImmun(true, 10f);
            }
        }

        m_currentV = Mathf.Lerp(m_currentV, v, Time.deltaTime * m_interpolation);
        m_currentH = Mathf.Lerp(m_currentH, h, Time.deltaTime * m_interpolation);

        // Movement is relative to the camera, so pushing forward follows where the camera faces.
        Vector3 direction = camera.forward * m_currentV + camera.right * m_currentH;

        float directionLength = direction.magnitude;
        // Removes the vertical part and then rescales to the length before flattening, so a
        // pitched camera does not slow the walk. For example, forward (0,-0.6,0.8) with v = 1
        // becomes (0,0,1), which keeps length 1.
        direction.y = 0;
        direction = direction.normalized * directionLength;

        if (direction != Vector3.zero)
        {
            // The facing direction turns smoothly toward the input direction. The move itself
            // changes transform.position directly, not the Rigidbody velocity.
            m_currentDirection = Vector3.Slerp(m_currentDirection, direction, Time.deltaTime * m_interpolation);

            transform.rotation = Quaternion.LookRotation(m_currentDirection);
            transform.position += m_currentDirection * m_moveSpeed * Time.deltaTime;

            m_animator.SetFloat("MoveSpeed", direction.magnitude);
        }

        JumpingAndLanding();
    }
    private void JumpingAndLanding()
    {
        // Compares game time with the last jump time: with the 0.25 s interval, a jump at 3.00 s
        // blocks the next one until 3.25 s.
        bool jumpCooldownOver = (Time.time - m_jumpTimeStamp) >= m_minJumpInterval;

        if (jumpCooldownOver && m_isGrounded && m_jumpInput)
        {
            m_jumpTimeStamp = Time.time;
            m_rigidBody.AddForce(Vector3.up * m_jumpForce, ForceMode.Impulse);
        }

        // Fires on the step where grounded changes from false to true.
        if (!m_wasGrounded && m_isGrounded)
        {
            m_animator.SetTrigger("Land");
        }

        // Fires on any loss of ground, including walking off a ledge, not only after a jump
        // impulse.
        if (!m_isGrounded && m_wasGrounded)
        {
            m_animator.SetTrigger("Jump");
        }
    }
    #endregion Movement
    #region Environment Interaction
    private void OnCollisionEnter(Collision collision)
    {
        ContactPoint[] contactPoints = collision.contacts;
        for (int i = 0; i < contactPoints.Length; i++)
        {
            // A dot product above 0.5 means the contact normal is within 60 degrees of straight
            // up, so floors and gentle slopes count as ground but walls do not.
            if (Vector3.Dot(contactPoints[i].normal, Vector3.up) > 0.5f)
            {
                if (!m_collisions.Contains(collision.collider))
                {
                    m_collisions.Add(collision.collider);
                }
                m_isGrounded = true;

            }
        }

        // Once ProgressTutor[3] is set, touching a Player-tagged object moves that object to
        // location[1], completes task 5 and sets canAttack.
        if (collision.gameObject.tag == "Player" && UIControllerSG.instance.ProgressTutor[3])
        {
            collision.gameObject.transform.position = location[1].position;
            UIControllerSG.instance.CompleteTask(5);
            canAttack = true;
        }
        
    }
    /// <summary>
    /// Checks the contacts on every step of a touch: a collider that no longer has any
    /// upward-facing contact leaves the ground list.
    /// </summary>
    private void OnCollisionStay(Collision collision)
    {
        ContactPoint[] contactPoints = collision.contacts;
        bool validSurfaceNormal = false;
        for (int i = 0; i < contactPoints.Length; i++)
        {
            if (Vector3.Dot(contactPoints[i].normal, Vector3.up) > 0.5f)
            {
                validSurfaceNormal = true; break;
            }
        }

        if (validSurfaceNormal)
        {
            m_isGrounded = true;
            if (!m_collisions.Contains(collision.collider))
            {
                m_collisions.Add(collision.collider);
            }
        }
        else
        {
            if (m_collisions.Contains(collision.collider))
            {
                m_collisions.Remove(collision.collider);
            }
            if (m_collisions.Count == 0) { m_isGrounded = false; }
        }
    }
    private void OnCollisionExit(Collision collision)
    {
        if (m_collisions.Contains(collision.collider))
        {
            m_collisions.Remove(collision.collider);
        }
        // The character stays grounded as long as some other floor collider is still in the list.
        if (m_collisions.Count == 0) { m_isGrounded = false; }

        if (collision.gameObject.tag == "Player")
        {
            canAttack = false;
        }
    }
    #endregion Environment Interaction
    #region Stamina & immun Function
    /// <summary>
    /// Takes the current value as a parameter and spends amount per second. If the step would take
    /// it below 0, nothing changes. The bar turns red under 30, and the slider and label show the
    /// value truncated to an integer, so 29.9 shows as 29/100.
    /// </summary>
    public void UseStaminaImmun(float amount, bool isStamina, float currentValue)
    {
        if (currentValue - (amount * Time.deltaTime) >= 0)
        {
            currentValue -= amount * Time.deltaTime;
            if (isStamina)
            {
                currentStamina = currentValue;

                if (currentStamina < 30)
                {
                    staminaBarColor.color = Color.red;
                }
                staminaBar.value = (int)currentStamina;
                staminaBarText.text = ((int)currentStamina).ToString() + "/" + "100";
            }
            else
            {
                currentImmun = currentValue;
                if (currentImmun < 30)
                {
                    ImmunBarColor.color = Color.red;
                }
                ImmunBar.value = (int)currentImmun;
                ImmunBarText.text = ((int)currentImmun).ToString() + "/" + "100";
            }
        }

    }
    /// <summary>
    /// Adds speedRegen per second while the stat is under its maximum. Because the check happens
    /// before the addition, the last step can take it a little above the maximum, for example 99.9
    /// + 0.2 = 100.1. The bar turns green once it is above 30.
    /// </summary>
    void RegenStaminaImmun(bool isStamina, float speedRegen)
    {
        if (isStamina)
        {
            if (currentStamina < maxStamina)
            {
                currentStamina += speedRegen * Time.deltaTime;

                if (currentStamina > 30)
                {
                    staminaBarColor.color = Color.green;
                }

                staminaBar.value = (int)currentStamina;
                staminaBarText.text = ((int)currentStamina).ToString() + "/" + "100";
            }
        }
        else
        {
            if (currentImmun < maxImmun)
            {
                currentImmun += speedRegen * Time.deltaTime;

                if (currentImmun > 30)
                {
                    ImmunBarColor.color = Color.green;
                }

                ImmunBar.value = (int)currentImmun;
                ImmunBarText.text = ((int)currentImmun).ToString() + "/" + "100";
            }
        }

    }
    #endregion Stamina & immun Function
    #region Trigger Effect & Maps Interactions
    /// <summary>
    /// Runs on every physics step for each trigger the character is inside, so the effects below
    /// scale with time spent there.
    /// </summary>
    void OnTriggerStay(Collider other)
    {
        // Once ProgressTutor[0] is set, standing in a BlueArea completes task 2 on every step and
        // restores 5 immunity per second.
        if (other.tag == "BlueArea" && UIControllerSG.instance.ProgressTutor[0])
        {
            UIControllerSG.instance.CompleteTask(2);
            RegenStaminaImmun(false, 5f);
        }

        // Drains 2.5 immunity per second, so a full bar empties after about 40 s in the Arena.
        if (other.tag == "Arena" && !ImmunAbilities)
        {
            UseStaminaImmun(2.5f, false, currentImmun);
        }

        if (other.tag == "orb")
        {
            // A pickup needs an F press in this step and ProgressTutor[1]. The orb's effect is
            // chosen by its GameObject name.
            if (m_actionThisStep && UIControllerSG.instance.ProgressTutor[1])
            {
                UIControllerSG.instance.CompleteTask(3);
                m_animator.SetTrigger("Pickup");

                //Sound
                FindObjectOfType<AudioManager>().Play("Orb");

                if (other.gameObject.name == "OrbStamina")
                {
                    currentStamina = maxStamina;
                    staminaBarColor.color = Color.green;
                    staminaBar.value = (int)currentStamina;
                    staminaBarText.text = ((int)currentStamina).ToString() + "/" + "100";
                }
                else if (other.gameObject.name == "OrbPower")
                {
                    // Speed rises from 2.15 to 2.5 until DisEffectOrb puts it back.
                    m_moveSpeed = 2.5f;
                }
                else if (other.gameObject.name == "OrbImmun")
                {
                    currentImmun = maxImmun;
                    ImmunBar.value = (int)currentImmun;
                    // Blue marks active immunity; DisEffectOrb turns the bar green again when the
                    // effect ends.
                    ImmunBarColor.color = Color.blue;
                    ImmunBarText.text = ((int)currentImmun).ToString() + "/" + "100";
                    ImmunAbilities = true;
                }


                OrbInfoPress.SetActive(false);
                // Both coroutines are started by name, each with the orb's name: one hides and
                // later restores the orb, the other shows the effect text and ends the effect.
                StartCoroutine("GenerateOrb", other.gameObject.name);
                StartCoroutine("DisEffectOrb", other.gameObject.name);
            }
        }

        #region UnlockTutor 3
        if (other.tag == "FreeBlue" )
        {
            // Once ProgressTutor[2] is set, an F press here moves the friend object to location[0]
            // and completes task 4.
            if (m_actionThisStep && UIControllerSG.instance.ProgressTutor[2])
            {
                FindObjectOfType<AudioManager>().Play("Orb"); 
                friend.transform.position = location[0].position;
                
                UIControllerSG.instance.CompleteTask(4);
            }
        }
        #endregion UnlockTutor 3
    }
    /// <summary>
    /// Shows the pickup prompts on entry. A Yellow trigger completes task 1 and is then
    /// deactivated, so it counts once.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "orb")
        {
            OrbInfoPress.SetActive(true);
        }
        if (other.tag == "FreeBlue")
        {
            FreeInfoPress.SetActive(true);
        }

        if (other.tag == "RedGoal" && UIControllerSG.instance.ProgressTutor[4])
        {
            UIControllerSG.instance.CompleteTask(6);
        }

        if (other.tag == "Yellow")
        {
            UIControllerSG.instance.CompleteTask(1);
            other.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Leaving a FreeRed trigger hides the same FreeInfoPress prompt that FreeBlue shows.
    /// </summary>
    void OnTriggerExit(Collider other)
    {

        if (other.tag == "orb")
        {
            OrbInfoPress.SetActive(false);
        }

        if (other.tag == "FreeRed")
        {
            FreeInfoPress.SetActive(false);
        }

        if (other.tag == "FreeBlue")
        {
            FreeInfoPress.SetActive(false);
        }
    }

    /// <summary>
    /// Finds the orb by name while it is still active, hides it, and shows it again after 15 s. A
    /// name that matches none of the branches leaves the orb hidden.
    /// </summary>
    IEnumerator GenerateOrb(string nameOrb)
    {
        GameObject orb = GameObject.Find(nameOrb);
        orb.SetActive(false);
        if (nameOrb == "OrbStamina")
        {
            yield return new WaitForSeconds(15);
            orb.SetActive(true);
        }
        else if (nameOrb == "OrbPower")
        {
            yield return new WaitForSeconds(15);
            orb.SetActive(true);
        }
        else if (nameOrb == "OrbImmun")
        {
            yield return new WaitForSeconds(15);
            orb.SetActive(true);
        }


    }
    /// <summary>
    /// Shows the effect text and times the end of the effect. OrbPower counts down 5 to 1 and then
    /// waits one more second, so the speed boost lasts about 6 s. OrbImmun counts down 3 to 1 and
    /// then waits one more second, so the immunity shield lasts about 4 s.
    /// </summary>
    IEnumerator DisEffectOrb(string nameOrb)
    {
        OrbAbilitiesInfo.enabled = true;
        if (nameOrb == "OrbStamina")
        {
            OrbAbilitiesInfo.text = "STAMINA PENUH AKTIF ";
            yield return new WaitForSeconds(1);
            OrbAbilitiesInfo.enabled = false;
        }
        else if (nameOrb == "OrbPower")
        {
            int countDown = 5;
            while (countDown > 0)
            {
                OrbAbilitiesInfo.text = "KEKUATAN LARI AKTIF " + countDown.ToString() + "s";
                yield return new WaitForSeconds(1);
                countDown--;
            }

            yield return new WaitForSeconds(1);
            OrbAbilitiesInfo.enabled = false;
            m_moveSpeed = 2.15f;
        }
        else if (nameOrb == "OrbImmun")
        {
            int countDown = 3;
            while (countDown > 0)
            {
                OrbAbilitiesInfo.text = "IMUNITAS KEBAL AKTIF " + countDown.ToString() + "s";
                yield return new WaitForSeconds(1);
                countDown--;
            }

            yield return new WaitForSeconds(1);
            OrbAbilitiesInfo.enabled = false;
            ImmunBarColor.color = Color.green;
            ImmunAbilities = false;
        }
    }
    #endregion Trigger Effect & Maps Interactions
}
