using UnityEngine;
using UnityEngine.SceneManagement;

public class PlayerControllerTemporary : MonoBehaviour
{
    private Rigidbody rb; // physics component
    public float moveSpeed = 6f; // speed the object will move in any direction
    public float viewAngle = 80f; // the range of angles the radar will pulse
    public float sonarCooldown = 3f; // time between activating the radar on a single missile
    private float lastTimeActivated;
    public float spikeDamageCooldown = 1f; // How long the player must wait between collisions with spikes to take damage from them again
    private bool isTriggerDown;
    private int count;
    public AudioClip spikeDamage;
    public AudioClip mineDamage;
    public AudioClip death;
    public AudioClip shootRadar;
    public AudioClip shootEMP;
    private AudioSource audio;

    private FieldOfView fov; // our field of view script
    private Vector3 velocity; // our velocity
    private LineRenderer lr;
    private float deadZone = 0.1f; // how much the analog stick must be moved in order for the object to rotate in the direction its facing
    public GameObject sonarPrefab;
    public GameObject empPrefab;
    [HideInInspector] public GameObject missile;
    private float lastSpikeDamageTime;
    public bool overrideViewAngle;

    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponent<Rigidbody>(); // physics component
        fov = GetComponent<FieldOfView>();
        lr = GetComponent<LineRenderer>();
        // Health is reset to 3 at start, replacing any inspector value.
        health = 3; // player hit points
        // Both laser points start at the origin, so the line has no length before aiming.
        Vector3[] initLaserPositions = new Vector3[2] { Vector3.zero, Vector3.zero };
        lr.SetPositions(initLaserPositions);

        lastTimeActivated = 0;
        first = true;
        missile = sonarPrefab;
        audio = GetComponent<AudioSource>();
    }
    /// <summary>
    /// Only the sound depends on the weapon. The else covers just that call, so both weapons spawn
    /// a missile.
    /// </summary>
    void Shoot(Vector3 direction)
    {
        if(missile.Equals(empPrefab))
        {
            audio.PlayOneShot(shootEMP);
        }
        else
        {
            audio.PlayOneShot(shootRadar);}
            GameObject gameObjectMissile = Instantiate(missile);
            gameObjectMissile.transform.rotation = Quaternion.LookRotation(direction);
            // The missile spawns 2 units ahead along its own facing, clear of the sub's position.
            gameObjectMissile.transform.position = this.transform.position + (gameObjectMissile.transform.forward * 2);
            print("shooting!");
    }

    private bool first = true;

    /// <summary>
    /// The line ends at the first collider within length, or at full length along direction if
    /// nothing is hit.
    /// </summary>
    void ShootLaserFromTargetPosition(Vector3 targetPosition, Vector3 direction, float length)
    {
        Ray ray = new Ray(targetPosition, direction);
        RaycastHit hit;
        Vector3 endPosition = targetPosition + (length * direction.normalized);
        if(Physics.Raycast(ray, out hit, length))
        {
            endPosition = hit.point;
        }
        lr.SetPosition(0, targetPosition);
        lr.SetPosition(1, endPosition);
    }

    public float health = 3;
    public bool constantPulseOn = true;

    /// <summary>
    /// Alternates weapons. The first call selects EMP, and each call after that flips between sonar
    /// and EMP.
    /// </summary>
    public void ChangeWeapon()
    {
        count++;
        if(count % 2 == 0)
        {
            missile = sonarPrefab;
        }
        else
        {
            missile = empPrefab;
        }

    }

    private void OnCollisionEnter(Collision collision)
    {
        // A spike hurts at most once per spikeDamageCooldown, however many contacts happen inside
        // that window.
        if(collision.gameObject.GetComponent<Spike>() != null && Time.time - lastSpikeDamageTime > spikeDamageCooldown)
        {
            audio.PlayOneShot(spikeDamage);
            health -= 1;
            print("spike!");
            lastSpikeDamageTime = Time.time;
            rb.AddRelativeForce(Vector3.forward * -300, ForceMode.Impulse);
        }
    }

    // Update is called once per frame
    void Update()
    {
        // draw the field of view radar if we have enough health
        fov.StartDrawFieldView(health, constantPulseOn, viewAngle, overrideViewAngle);

        float leftStickHorizontal = Input.GetAxisRaw("Horizontal");
        float leftStickVertical = Input.GetAxisRaw("Vertical");

        // our velocity (how fast we are traveling on each axis)
        velocity = new Vector3(Input.GetAxisRaw("Horizontal"), 0, Input.GetAxisRaw("Vertical")).normalized  * moveSpeed;

        // The stick is rotated into the sub's frame, so pushing up aims along the sub's nose.
        Vector3 aimJoystick = new Vector3(leftStickHorizontal, 0, leftStickVertical);
        aimJoystick = transform.rotation * aimJoystick;


        // The dead zone is compared with the squared length, so 0.1 means a stick deflection of
        // about 0.32.
        if(aimJoystick.sqrMagnitude > deadZone)
         {
             lr.enabled = true;
             Debug.DrawRay(transform.position, aimJoystick * (2 - aimJoystick.sqrMagnitude), Color.cyan);
                 // The laser is capped at 10 units.
                 ShootLaserFromTargetPosition(transform.position, aimJoystick, 10);

             lr.enabled = true;
         }
         else
         {
             lr.enabled = false;
         }

         // Shoot a missile
         if(Input.GetAxis("Shoot") != 0 && !isTriggerDown)
         {
            GameObject[] activeMissiles = GameObject.FindGameObjectsWithTag("Missile");

            // the player has the option to shoot once they are able to
            if(Time.time - lastTimeActivated > sonarCooldown && activeMissiles.Length == 0 || first)
            {
                // && binds tighter than ||, so the first press always fires. After that a shot
                // needs the cooldown passed and no object tagged Missile.
                first = false;
                lastTimeActivated = Time.time;
                Shoot(aimJoystick.sqrMagnitude > deadZone ? aimJoystick : transform.forward);
            }
            else
            {
                // A blocked press resets the timer to 0. Once Time.time exceeds sonarCooldown,
                // only live missiles can block the next press.
                lastTimeActivated = 0;
            }
            // The press is latched until the Shoot axis reads zero, so holding the trigger fires
            // once.
            isTriggerDown = true;
         }

        if(Input.GetAxis("Shoot") == 0)
        {
            isTriggerDown = false;
        }

        if (Input.GetKeyDown(KeyCode.Joystick2Button3))
        {
            // Needs a PlayerController on the same object.
            GetComponent<PlayerController>().ChangeGears(); // shift gears up or down with a cooldown
        }

        // Reaching zero health reloads Level 01.
        if(health <= 0)
        {
            audio.PlayOneShot(death);
            SceneManager.LoadScene("Level 01"); // death
        }
    }

    private void FixedUpdate()
     {
     }
}
