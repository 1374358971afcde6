using UnityEngine;

 public class PlayerController : MonoBehaviour {

     private Rigidbody rb;
     public float moveSpeed = 6.0f; // how fast the object moves in any direction
     public float maxSpeed = 10.0f; // maximum speed the object can go in any direction
     public float gearShiftCooldown = 2.0f; // time in seconds a gear shift takes
     public bool canShiftGears = true; // toggle to turn on gear shifting

     private Vector3 velocity;

    private float deadZone = 0.2f; // how much the analog stick must be moved in order for the object to rotate in the direction its facing

            // Start is called before the first frame update
          void Start()
          {
              rb = GetComponent<Rigidbody>();
              isFirstGear = true;
              longitudinalModifier = 1f; // forward speed modifier

            audio = GetComponent<AudioSource>();
        }

        public AudioClip gearShift;
        public AudioClip weaponSwap;
        public AudioClip engine;
     AudioSource audio;

          // Update is called once per frame
     void Update () {
        if (Input.GetKeyDown(KeyCode.Joystick1Button3))
        {
            // Needs a PlayerControllerTemporary on the same object.
            GetComponent<PlayerControllerTemporary>().ChangeWeapon();

            audio.PlayOneShot(weaponSwap);
        }
        if (Input.GetKeyDown(KeyCode.C))
        {
            ChangeGears(); // press "c" to shift gears up or down with a cooldown
        }

    }

    /// <summary>
    /// Toggles between the two gears and starts the cooldown. Calls made during the cooldown are
    /// ignored and play no sound.
    /// </summary>
    public void ChangeGears()
    {
        if(canShiftGears)
        {
            audio.PlayOneShot(gearShift);
            if(isFirstGear)
            {
                isFirstGear = false;
                print("in second gear!");
            }
            else
            {
                isFirstGear = true;
                print("in first gear!");
            }
            lastGearShiftTime = Time.time; // update our most recent gear change
            canShiftGears = false; // gear shifting is disabled until cooldown passes
        }
    }

    private float lastGearShiftTime;

    public float firstGearSpeed;
    public float secondGearSpeed;

    public float firstGearTurningRate;
    public float secondGearTurningRate;
    public float AngularAcceleration; // rate at which angular velocity increases
    public float longitudinalSpeed; // forward thrust - determines how fast we will go
    public float triggerDirectionModifier;
    public float bumperSpeedModifier;
    public float brakeModifier;
    private bool isFirstGear;
    private float longitudinalModifier;

    private float rightEngine;
    private float leftEngine;


    void FixedUpdate()
    {
        
        // reset our object rotation
        Vector3 currRotation = transform.rotation.eulerAngles;
        // Only yaw is kept each physics step, so collisions and torque can never tilt or roll the
        // sub.
        transform.rotation = Quaternion.Euler(0, currRotation.y, 0);

        // ChangeGears only records the shift time and blocks shifting. Shifting is allowed again
        // here once the cooldown has passed.
        if (Time.time - lastGearShiftTime > gearShiftCooldown)
        {
            canShiftGears = true; // when the cooldown passes, gears may shift again
        }

        rightEngine = Input.GetAxisRaw("RightEngine");
        leftEngine = Input.GetAxisRaw("LeftEngine");


        // calculating acceleration
        Vector3 turning = new Vector3();
        Vector3 forward = new Vector3();

        // The gear sets both the forward multiplier and the turning rate every step, replacing any
        // inspector value of AngularAcceleration.
        if (isFirstGear)
        {
            longitudinalModifier = firstGearSpeed;
            AngularAcceleration = firstGearTurningRate;
        }
        else
        {
            longitudinalModifier = secondGearSpeed;
            AngularAcceleration = secondGearTurningRate;
        }
        // The two triggers push forward together but turn in opposite directions. Equal pressure
        // adds up thrust and cancels the turn.
        if(Input.GetAxis("RightEngine") > 0)
        {
            turning += transform.up * AngularAcceleration * rightEngine * triggerDirectionModifier;
            forward += transform.forward * longitudinalSpeed * longitudinalModifier * rightEngine;
        }
        if(Input.GetAxis("LeftEngine") > 0)
        {
            turning += transform.up * AngularAcceleration * leftEngine * triggerDirectionModifier * -1;
            forward += transform.forward * longitudinalSpeed * longitudinalModifier * leftEngine;
        }
        // Each bumper turns at the full gear rate whatever the triggers do, and pushes the sub
        // backward by bumperSpeedModifier.
        if(Input.GetKey(KeyCode.Joystick1Button5))
        {
            turning += transform.up * AngularAcceleration;
            forward = (transform.forward * bumperSpeedModifier * -1) + forward;
        }
        if(Input.GetKey(KeyCode.Joystick1Button4))
        {
            turning += transform.up * AngularAcceleration * -1;
            forward = (transform.forward * bumperSpeedModifier * -1) + forward;
        }
        // With both bumpers held, their turns cancel and their backward pushes add. An impulse of
        // velocity times brakeModifier is also applied, so the sign of brakeModifier decides
        // whether it opposes motion.
        if(Input.GetKey(KeyCode.Joystick1Button4) &&  Input.GetKey(KeyCode.Joystick1Button5))
        {
            Vector3 counterVelocity = rb.velocity * brakeModifier;
            rb.AddForce(counterVelocity,ForceMode.Impulse);
        }

        
        // Rotation is reset to yaw only, so transform.up equals the local up axis here. Torque
        // uses Acceleration mode, so mass does not change the turn rate.
        rb.AddRelativeTorque(turning, ForceMode.Acceleration);

        // Thrust is an impulse applied every fixed step, so its size scales with the physics rate.
        rb.AddForce(forward, ForceMode.Impulse);


    }

     public void LateUpdate()
     {
     }
 }
