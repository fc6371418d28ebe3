/*
 * Drives one networked player avatar in a team tag game. The owning client reads input, moves the
 * character through its transform (the rigidbody is used only for jumping), and tracks stamina and
 * an immunity value on HUD bars. Physics callbacks detect ground contact, tags on opponents with
 * lower immunity, orb pickups, hostage-freeing zones and goals. Each of these reaches every client
 * as a buffered Photon RPC that MatchHandler or PlayerSpawner then acts on. Input is latched in
 * Update and consumed in FixedUpdate, and the trigger callbacks of that physics step read the
 * latched action key. Immunity is streamed from the owner to remote copies, where it fills a
 * separate bar and decides who wins a tag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Photon.Pun;
using UnityEngine.UI;
using TMPro;
using Cinemachine;

public class PlayerController : MonoBehaviourPunCallbacks, IPunObservable
{   
    public GameObject panelHUD;
    [SerializeField] GameObject OrbInfoPress;
    [SerializeField] GameObject FreeInfoPress;
    
    [SerializeField] TextMeshProUGUI OrbAbilitiesInfo;

    #region Player Movement
    [Header("MOVEMENT")]
    [SerializeField] private float m_moveSpeed = 2.15f;
    [SerializeField] private float m_jumpForce = 4.0f;
    [SerializeField] Animator m_animator = null;
    [SerializeField] Rigidbody m_rigidBody = null;

    private float m_currentV = 0;
    private float m_currentH = 0;

    /// <summary>
    /// Smoothing rate for Lerp and Slerp: multiplied by the step time it gives the blend factor.
    /// For example, 0.02 s × 10 = 0.2, so each step closes a fifth of the gap to the target input
    /// or heading.
    /// </summary>
    private readonly float m_interpolation = 10;
    /// <summary>
    /// Sprint multiplier applied to the raw axis input, so the smoothed input, and with it the
    /// speed and the MoveSpeed parameter, can reach 1.7 instead of 1.
    /// </summary>
    private readonly float m_walkScale = 1.7f;

    private Vector3 m_currentDirection = Vector3.zero;

    private float m_jumpTimeStamp = 0;
    private float m_minJumpInterval = 0.25f;

    private bool m_jumpInput = false;
    private bool m_punchInput = false;
    private bool m_actionInput = false;
    /// <summary>
    /// The F press as seen by the current physics step; trigger callbacks read this, never
    /// m_actionInput.
    /// </summary>
    private bool m_actionThisStep = false;

    private bool m_wasGrounded;
    private bool m_isGrounded;
    /// <summary>
    /// Colliders touching with a ground-like normal. The player stays grounded while any remain, so
    /// stepping from one floor piece onto another keeps it grounded.
    /// </summary>
    private List<Collider> m_collisions = new List<Collider>();
    #endregion

    [Header("STAMINA")]
    [SerializeField] Slider staminaBar;
    [SerializeField] TextMeshProUGUI staminaBarText;
    [SerializeField] Image staminaBarColor;
    /// <summary>
    /// Static, so it is shared by every PlayerController in the scene; only the owner's code paths
    /// write it.
    /// </summary>
    public static float currentStamina { get; set; }
    float maxStamina = 100;
    /// <summary>
    /// Seconds of non-sprinting steps counted in DirectUpdate. Stamina regenerates once this
    /// reaches 3.5, and each sprinting step resets it to 0.
    /// </summary>
    float tempCount = 0;

    [Header("IMMUN")]
    [SerializeField] Slider ImmunBar;
    [SerializeField] TextMeshProUGUI ImmunBarText;
    [SerializeField] Image ImmunBarColor;
    public float currentImmun { get; set; }
    public float tempImmun { get; set; }
    float maxImmun = 100;
    /// <summary>
    /// True while an immunity orb's effect lasts; it stops all immunity drain in OnTriggerStay
    /// until DisEffectOrb clears it.
    /// </summary>
    bool ImmunAbilities = false;

    [SerializeField]
    public GameObject imgBusted;

    public PhotonView PV;
    /// <summary>
    /// Each Awake overwrites this, so it points at the most recently created player copy, which
    /// need not be the local one.
    /// </summary>
    public static PlayerController instance;
    /// <summary>
    /// Static gate read in FixedUpdate; while it is false the local player neither moves, jumps nor
    /// regenerates stamina.
    /// </summary>
    public static bool canMove;
    bool canAttack;
    int idTempEnemy;
    public Billboard nametagBillboard;

    private void Awake()
    {
        // Falls back to components on this object when the inspector references are empty.
        if (!m_animator) { m_animator = gameObject.GetComponent<Animator>(); }
        if (!m_rigidBody) { m_rigidBody = gameObject.GetComponent<Rigidbody>(); }
        PV = GetComponent<PhotonView>();
        instance = this;
    }

    void Start()
    {
        Cursor.lockState = CursorLockMode.Locked;
        // Remote copies lose their rigidbody and camera, so only the owner simulates and renders
        // from its own avatar. Those copies show ImmunBarOther instead of the HUD.
        if (!PV.IsMine)
        {
            //berfungsi untuk object pemain yg didestroy selain owner(user)
            Destroy(m_rigidBody);
            Destroy(GetComponentInChildren<Camera>().gameObject);
            panelHUD.SetActive(false);
            ImmunBarOther.gameObject.SetActive(true);
        }
        else
        {
            // The owner registers its actor number and view id with MatchHandler, then fills
            // stamina and immunity to 100.
            MatchHandler.instance.SendPVCode(photonView.Owner.ActorNumber, PV.ViewID);
            ImmunBarOther.value = maxStamina;
            currentStamina = maxStamina;
            currentImmun = maxImmun;
            staminaBar.maxValue = maxStamina;
            staminaBar.value = maxStamina;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (PV.IsMine)
        {
            // Holding Space keeps the flag set. It is cleared in FixedUpdate only when the owner
            // can move, so a press made while canMove is false stays latched.
            if (!m_jumpInput && Input.GetKey(KeyCode.Space))
            {
                m_jumpInput = true;
            }

            // F is latched here and handed to one physics step, whose trigger callbacks read it.
            if (Input.GetKeyDown(KeyCode.F))
            {
                m_actionInput = true;
            }

            if (!m_animator.GetCurrentAnimatorStateInfo(0).IsName("Punch")){
                m_punchInput = false;
            }
        }
    }

    // Called every fixed framerate frame, if the MonoBehaviour is enabled
    private void FixedUpdate()
    {
        // Copy then clear, so one F press reaches the triggers of exactly one physics step. When
        // several steps run in one frame only the first gets it, and a press in a frame with no
        // step waits for the next one.
        m_actionThisStep = m_actionInput;
        m_actionInput = false;
        if (PV.IsMine && canMove)
        {
            m_animator.SetBool("Grounded", m_isGrounded);

            DirectUpdate();

            // Set after DirectUpdate so JumpingAndLanding compares this step's contact with the
            // previous one. After an early return for a punch the new state is still recorded, so
            // a transition during the punch fires no Jump or Land.
            m_wasGrounded = m_isGrounded;
            m_jumpInput = false;
        }
    }

    private void DirectUpdate()
    {

        // While punching, movement, stamina and jumping are all skipped for the step.
        if (m_punchInput)
        {
            return;
        }

        float v = Input.GetAxis("Vertical");
        float h = Input.GetAxis("Horizontal");

        Transform camera = Camera.main.transform;

        // The > 1 guard stops sprinting near empty. Sprinting spends 20 per second, e.g. 0.4 in a
        // 0.02 s step, so a full bar lasts about 5 seconds.
        if (Input.GetKey(KeyCode.LeftShift) && currentStamina > 1) //Sprint
        {   
            tempCount = 0;
            UseStaminaImmun(20f, true, currentStamina);
            v *= m_walkScale;
            h *= m_walkScale;
        }
        else // start regen stamina
        {
            // Regeneration at 10 per second begins after 3.5 s of non-sprinting steps; refilling
            // from 0 then takes about 10 more seconds.
            tempCount += Time.deltaTime;
            if (tempCount >= 3.5f)
            {
                RegenStaminaImmun(true, 10f);
            }
        }

        m_currentV = Mathf.Lerp(m_currentV, v, Time.deltaTime * m_interpolation);
        m_currentH = Mathf.Lerp(m_currentH, h, Time.deltaTime * m_interpolation);

        Vector3 direction = camera.forward * m_currentV + camera.right * m_currentH;

        // The length is taken before flattening and restored after, so a tilted camera changes
        // only the heading, not the speed. E.g. forward (0, -0.6, 0.8) with input 1 has length 1;
        // flattened to (0, 0, 0.8), it is rescaled back to (0, 0, 1).
        float directionLength = direction.magnitude;
        direction.y = 0;
        direction = direction.normalized * directionLength;

        // With zero direction, the last heading and the last MoveSpeed value are kept.
        if (direction != Vector3.zero)
        {
            m_currentDirection = Vector3.Slerp(m_currentDirection, direction, Time.deltaTime * m_interpolation);

            transform.rotation = Quaternion.LookRotation(m_currentDirection);
            // Walking moves the transform directly rather than through the rigidbody; only jumping
            // uses a physics force.
            transform.position += m_currentDirection * m_moveSpeed * Time.deltaTime;

            m_animator.SetFloat("MoveSpeed", direction.magnitude);
        }

        JumpingAndLanding();
    }

    private void JumpingAndLanding()
    {
        // A jump needs the 0.25 s cooldown over, ground contact and a latched Space press. The
        // force is an impulse of 4 upward, so the resulting speed depends on the rigidbody's mass.
        bool jumpCooldownOver = (Time.time - m_jumpTimeStamp) >= m_minJumpInterval;

        if (jumpCooldownOver && m_isGrounded && m_jumpInput)
        {
            m_jumpTimeStamp = Time.time;
            m_rigidBody.AddForce(Vector3.up * m_jumpForce, ForceMode.Impulse);
        }

        // Land fires on the step contact returns and Jump on the step it is lost, whether from a
        // jump or from walking off an edge.
        if (!m_wasGrounded && m_isGrounded)
        {
            m_animator.SetTrigger("Land");
        }

        if (!m_isGrounded && m_wasGrounded)
        {
            m_animator.SetTrigger("Jump");
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        ContactPoint[] contactPoints = collision.contacts;
        for (int i = 0; i < contactPoints.Length; i++)
        {
            // A normal whose dot product with up exceeds 0.5 is tilted less than 60 degrees, so
            // floors and gentle slopes count as ground while walls and ceilings do not.
            if (Vector3.Dot(contactPoints[i].normal, Vector3.up) > 0.5f)
            {
                if (!m_collisions.Contains(collision.collider))
                {
                    m_collisions.Add(collision.collider);
                }
                m_isGrounded = true;
            }
        }
        if (collision.gameObject.tag == "Player")
        {   
            //Cek status, tim, dan immun
            // Only the tagger's own client sends the tag, so it is sent once.
            if (PV.IsMine && (int)PV.Owner.CustomProperties["team"] != (int)collision.gameObject.GetPhotonView().Owner.CustomProperties["team"]
                && currentImmun > PhotonView.Find(collision.gameObject.GetPhotonView().ViewID).gameObject.GetComponent<PlayerController>().currentImmun)
            {
                canAttack = true;
                // AllBuffered makes every client, including ones that join later, run DealDamage
                // with the tagger's view id first and the victim's second.
                PV.RPC("DealDamage", RpcTarget.AllBuffered, PV.ViewID, collision.gameObject.GetPhotonView().ViewID);
            }
        }
    }

    void OnCollisionStay(Collision collision)
    {
        ContactPoint[] contactPoints = collision.contacts;
        // Re-evaluated every step: a collider no longer touched from below leaves the ground set,
        // and grounded clears only once the set is empty.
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

    void OnCollisionExit(Collision collision)
    {
        // Leaving any collider removes it from the ground set, so the set never keeps a collider
        // that is no longer touched.
        if (m_collisions.Contains(collision.collider))
        {
            m_collisions.Remove(collision.collider);
        }
        if (m_collisions.Count == 0) { m_isGrounded = false; }

        if (collision.gameObject.tag == "Player")
        {
            canAttack = false;
        }
    }

    /// <summary>
    /// The caller passes the current stamina or immunity as currentValue, and amount per second,
    /// scaled by the step time, is subtracted. If the result would drop below zero nothing changes,
    /// so the value stops just above 0: immunity 0.03 facing a 0.05 drain (2.5 × 0.02 s) stays at
    /// 0.03. The bar turns red below 30 and shows the truncated whole number.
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
                staminaBarText.text = $"{(int)currentStamina}/100";
            }
            else
            {
                currentImmun = currentValue;
                if (currentImmun < 30)
                {
                    ImmunBarColor.color = Color.red;
                }
                ImmunBar.value = (int)currentImmun;
                ImmunBarText.text = $"{(int)currentImmun}/100";
            }
        }
    }

    /// <summary>
    /// Adds speedRegen per second only while the value is below its maximum, so the last step can
    /// pass it: 99.9 plus 0.2 gives 100.1, displayed as 100. The bar turns green again once above
    /// 30.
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
                staminaBarText.text = $"{(int)currentStamina}/100";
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
                ImmunBarText.text = $"{(int)currentImmun}/100";
            }
        }
    }

    /// <summary>
    /// Runs once per overlapping trigger per physics step, so overlapping zones each apply their
    /// own effect. The own team's area restores immunity at 5 per second. The Arena and the other
    /// team's area each drain 2.5 per second unless ImmunAbilities is set.
    /// </summary>
    void OnTriggerStay(Collider other)
    {   
        //Regen Immun - Red-Blue Area
        if ((int)PV.Owner.CustomProperties["team"] == 0 && other.tag == "BlueArea") //Ivory
        {
            RegenStaminaImmun(false, 5f); //percepat immun regen
        }
        else if((int)PV.Owner.CustomProperties["team"] == 1 && other.tag == "RedArea") //Magenta
        {
            RegenStaminaImmun(false, 5f); //percepat immun regen
        }

        //Hilang Immun - Arena - Red-Blue Area
        if(other.tag == "Arena" && !ImmunAbilities)
        {
            UseStaminaImmun(2.5f,false, currentImmun);
        }
        if ((int)PV.Owner.CustomProperties["team"] == 0 && other.tag == "RedArea" && !ImmunAbilities)
        {
            UseStaminaImmun(2.5f, false, currentImmun);
        }
        else if ((int)PV.Owner.CustomProperties["team"] == 1 && other.tag == "BlueArea" && !ImmunAbilities)
        {
            UseStaminaImmun(2.5f, false, currentImmun);
        }

        //Tag orb buah
        if (other.tag == "orb")
        {
            // The effect is chosen by the orb object's name. OrbPower raises speed to 2.5 until
            // DisEffectOrb resets it to 2.15.
            if (m_actionThisStep)
            {
                m_animator.SetTrigger("Pickup");
                FindObjectOfType<AudioManager>().Play("Orb");
                if (other.gameObject.name == "OrbStamina")
                {
                    currentStamina = maxStamina;
                    staminaBarColor.color = Color.green;
                    staminaBar.value = (int)currentStamina;
                    staminaBarText.text = $"{(int)currentStamina}/100";
                }
                else if(other.gameObject.name == "OrbPower")
                {
                    m_moveSpeed = 2.5f;
                }
                else if(other.gameObject.name == "OrbImmun")
                {
                    currentImmun = maxImmun;
                    ImmunBar.value = (int)currentImmun;
                    ImmunBarColor.color = Color.blue;
                    ImmunBarText.text = $"{(int)currentImmun}/100";
                    ImmunAbilities = true;
                }
                OrbInfoPress.SetActive(false);
                // Every client, later joiners included, hides this orb for 15 seconds through
                // GenerateOrb; the effect countdown below runs only on this client.
                PV.RPC("DestroyAndGenOrb", RpcTarget.AllBuffered, other.gameObject.name);
                StartCoroutine("DisEffectOrb", other.gameObject.name);
                MatchHandler.instance.UpdateStatsSend(photonView.Owner.ActorNumber, 4, 1);
            }
        }

        //Tag Plot Free BLue - Ivory
        if (other.tag == "FreeBlue")
        {
            if ((int)PV.Owner.CustomProperties["team"] == 0)
            {
                if (m_actionThisStep)
                {
                    if (MatchHandler.instance.HostageIDBlue.Count > 0)
                    {
                        MatchHandler.instance.UpdateStatsSend(photonView.Owner.ActorNumber, 3, 1);
                        // FreeHostage runs here at once and empties the list, so the loop goes over a copy.
                        int[] hostages = MatchHandler.instance.HostageIDBlue.ToArray();
                        // spawnList gets the loop index, so the i-th hostage goes to the i-th
                        // spawn point of its team. The team's spawn list needs at least as many
                        // points as there are hostages.
                        for (int i = 0; i < hostages.Length; i++)
                        {
                            PV.RPC("FreeHostage", RpcTarget.AllBuffered, hostages[i], i); //idtahanan, pos saat dibebaskan
                        }
                        FreeInfoPress.SetActive(false);
                    }
                }
            }
        }

        //Tag Plot Free Red - Magenta
        if (other.tag == "FreeRed")
        {
            if ((int)PV.Owner.CustomProperties["team"] == 1)
            {
                if (m_actionThisStep)
                {
                    if (MatchHandler.instance.HostageIDRed.Count > 0)
                    {
                        MatchHandler.instance.UpdateStatsSend(photonView.Owner.ActorNumber, 3, 1);
                        // FreeHostage runs here at once and empties the list, so the loop goes over a copy.
                        int[] hostages = MatchHandler.instance.HostageIDRed.ToArray();
                        for (int i = 0; i < hostages.Length; i++)
                        {
                            PV.RPC("FreeHostage", RpcTarget.AllBuffered, hostages[i], i);
                        }
                        FreeInfoPress.SetActive(false);
                    }
                }
            }
        }

    }

    void OnTriggerEnter(Collider other)
    {
        //tag Orb information
        if (other.tag == "orb") 
        {
            OrbInfoPress.SetActive(true);
        }

        // The prompt appears only for the team that can free here, and only while hostages are
        // waiting.
        if (other.tag == "FreeBlue" && (int)PV.Owner.CustomProperties["team"] == 0)
        {
            if (MatchHandler.instance.HostageIDBlue.Count > 0)
            {
                FreeInfoPress.SetActive(true);
            }
        }

        if (other.tag == "FreeRed" && (int)PV.Owner.CustomProperties["team"] == 1)
        {
            if (MatchHandler.instance.HostageIDRed.Count > 0)
            {
                FreeInfoPress.SetActive(true);
            }
        }

        //Team Blue make a goal
        if (other.tag == "BlueGoal" && (int)PV.Owner.CustomProperties["team"] == 1)
        {
            // Only the owner sends ResetSpawn, so it goes out once. Each client that runs it
            // respawns its own local player through PlayerSpawner, so one goal respawns every
            // player.
            if (PV.IsMine)
            {
                PV.RPC("ResetSpawn", RpcTarget.AllBuffered);
            }
            MatchHandler.instance.UpdateStatsSend(photonView.Owner.ActorNumber, 0, 1);
        }

        //Team Red make a goal
        if (other.tag == "RedGoal" && (int)PV.Owner.CustomProperties["team"] == 0)
        {
            if (PV.IsMine)
            {
                PV.RPC("ResetSpawn", RpcTarget.AllBuffered);
            }
            MatchHandler.instance.UpdateStatsSend(photonView.Owner.ActorNumber, 0, 1);
        }
    }

    void OnTriggerExit(Collider other)
    {
        //tag Orb information
        if (other.tag == "orb")
        {
            OrbInfoPress.SetActive(false);
        }

        if (other.tag == "FreeRed" && (int)PV.Owner.CustomProperties["team"] == 1)
        {
            FreeInfoPress.SetActive(false);
        }

        if (other.tag == "FreeBlue" && (int)PV.Owner.CustomProperties["team"] == 0)
        {
            FreeInfoPress.SetActive(false);
        }
    }

    /// <summary>
    /// Runs only on the collecting client. The stamina message shows for 1 s. Power counts down 5
    /// and then waits one more second, so the 2.5 speed lasts about 6 s. Immunity counts 3 plus one
    /// more, about 4 s, before drain resumes and the bar turns green.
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
        else if(nameOrb == "OrbPower")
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
        else if(nameOrb == "OrbImmun")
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

    /// <summary>
    /// Finds the orb by name, hides it, and shows it again after 15 seconds. GameObject.Find only
    /// finds active objects, so the orb must still be active when this starts.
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
        else if(nameOrb == "OrbPower")
        {
            yield return new WaitForSeconds(15);
            orb.SetActive(true);
        }
        else if(nameOrb == "OrbImmun")
        {
            yield return new WaitForSeconds(15);
            orb.SetActive(true);
        }
    }

    [PunRPC]
    public void DealDamage(int idPelaku, int idKorban)
    {
        TakeDamage(idPelaku,idKorban);
    }

    public void TakeDamage(int idPelaku, int idKorban)
    {       
        // Runs on every client with that client's copies of both players, re-checking team and
        // immunity. For remote players the immunity is the last streamed whole number. Stats are
        // sent only where this view is owned, the tagger's client, so they count once. A team 0
        // victim goes to the first BustedRedPos point, any other to the first BustedBluePos point.
        if((int)PhotonView.Find(idPelaku).Owner.CustomProperties["team"] != (int)PhotonView.Find(idKorban).Owner.CustomProperties["team"])
        {
            if (PhotonView.Find(idPelaku).gameObject.GetComponent<PlayerController>().currentImmun
                > PhotonView.Find(idKorban).gameObject.GetComponent<PlayerController>().currentImmun)
            {   
                if (photonView.IsMine) //update stats
                {
                    MatchHandler.instance.UpdateStatsSend(PhotonView.Find(idPelaku).Owner.ActorNumber, 1, 1); //Bust count winner
                    MatchHandler.instance.UpdateStatsSend(PhotonView.Find(idKorban).Owner.ActorNumber, 2, 1); //Bust count looser
                }
                GameObject temp = PhotonView.Find(idKorban).gameObject;
                temp.GetComponent<PlayerController>().imgBusted.SetActive(true); //Hostage(sandera)
                if ((int)temp.GetComponent<PlayerController>().photonView.Owner.CustomProperties["team"] == 0)
                {
                    MatchHandler.instance.AddIDHostage(idKorban, 0); //blue
                    temp.transform.position = MatchHandler.instance.BustedRedPos[0].transform.position;
                }
                else
                {
                    MatchHandler.instance.AddIDHostage(idKorban, 1); //red
                    temp.transform.position = MatchHandler.instance.BustedBluePos[0].transform.position;
                }
            }
        }
    }

    [PunRPC]
    public void FreeHostage(int idHostage, int spawnList)
    {
        // Every client clears the busted image and moves the player to its team's spawn point at
        // index spawnList. ClearIDHostage is called once per freed hostage, with that hostage's
        // team.
        GameObject temp = PhotonView.Find(idHostage).gameObject;
        temp.GetComponent<PlayerController>().imgBusted.SetActive(false);
        if ((int)temp.GetComponent<PlayerController>().photonView.Owner.CustomProperties["team"] == 0)
        {
            temp.transform.position = MatchHandler.instance.BluePos[spawnList].transform.position;
            MatchHandler.instance.ClearIDHostage(0);
        }
        else
        {
            temp.transform.position = MatchHandler.instance.RedPos[spawnList].transform.position;
            MatchHandler.instance.ClearIDHostage(1);
        }
    }

    [PunRPC]
    void DestroyAndGenOrb(string nameOrb)
    {
        StartCoroutine("GenerateOrb", nameOrb);
    }

    public void TakePoint()
    {

        // Respawns this client's own player whichever PlayerController it is called on, because
        // PlayerSpawner holds only the local avatar.
        PlayerSpawner.instance.Die();
    }

    [PunRPC]
    public void ResetSpawn()
    {
        TakePoint();
    }

    [SerializeField] Slider ImmunBarOther;
    [SerializeField] Image ImmunBarOtherColor;

    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        // The owner writes immunity truncated to one int, so 57.8 is sent as 57. Remote copies
        // must read exactly that one int in the same order, then show it on ImmunBarOther.
        if (stream.IsWriting) //writing bermakna ngirim data supaya di baca punya orang lain
        {
            stream.SendNext((int)currentImmun);
        }
        else
        {
            if (!photonView.IsMine) //kalau bukan punya sendiri
            {
                currentImmun = (int)stream.ReceiveNext(); //terima data
                ImmunBarOther.value = currentImmun;
            }
        }
    }
}
