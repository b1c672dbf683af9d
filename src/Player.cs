using UnityEngine;
using UnityEngine.Networking;
using System.Runtime.InteropServices;
using UnityEngine.UI;

/// <summary>
/// Local-player movement, mouse look, jetpack and flashlight; input and physics only run when
/// isLocalPlayer is true.
/// </summary>
public class Player : NetworkBehaviour {
	
	public float mouseLookSens;     // sensitivity of mouse look controls
	public float msWalk;
	public float msSprint;
    public float jetpackPower = 5f; // acceleration factor for Player while using jetpack
    public float jetpackDrainRate = 5f; // how quickly jetpack uses up fuel
    public float jetpackRechargeRate = 3.3333333f; // how quickly jetpack fuel recharges (30 seconds to full)
    public float jetpackRechargeDelay = 1.5f; // amount of time taken for fuel to recharge once you stop using it
    public float jumpPower; // this is how quickly you can jump
    public float flashlightDrainRate = 1.5f; // how quickly the flashlight uses up fuel
    bool pauseMouseLook = false;    // bool for whether mouse look is disabled or not
    public int invSlot = 1;
    Vector2 mousePos;
    // reference to the camera, useful for motion affecting camera
    public GameObject cam;
    public GameObject wallPlacer;
    public GameObject flashLight;
    // direction that you move in while rotating the camera, variable to let you strafe in the right direction
    public GameObject strafe;

    //physics accumulator
    private Rigidbody rb;
    /// <summary>
    /// Count of non-wall colliders currently touched; sprint and jump need it above zero, so enter
    /// and exit must stay paired.
    /// </summary>
    private int groundContacts = 0;

    // jetpack fuel text display
    public Text jetpackFuelDisplay;

    // float for the current amount of fuel, default to full
    float jetpackFuel = 100;
    // time until fuel recharge begins
    float jetpackNextRecharge = 1;
    /// <summary>
    /// Set after ten non-paused frames so the look origin is resampled once the cursor has been
    /// moved to the fixed point.
    /// </summary>
    bool takeLookOrigin = false;
    int lookFrames = 0;
    /// <summary>
    /// Windows call that warps the OS cursor; elsewhere stubs/user32.c stands in for it.
    /// </summary>
    [DllImport("user32.dll", EntryPoint = "SetCursorPos")]
    private static extern bool SetCursorPos(int x, int y);

    void Start ()
    {
        if (isLocalPlayer)
        {
            // rb is only assigned for the local player, so FixedUpdate and OnCollisionStay must
            // keep their isLocalPlayer checks before touching it.
            rb = GetComponent<Rigidbody>();
            Cursor.visible = false;
            transform.position = new Vector3(0, 45, 0);
        }
	}
	
	void Update () {
        if (isLocalPlayer)
        {
            // toggle mouselook and visibility of cursor
            if (Input.GetKeyDown("escape"))
            {
                pauseMouseLook = !pauseMouseLook;
                Cursor.visible = !Cursor.visible;
            }

            // if mouselook is not disabled, perform look behavior
            if (!pauseMouseLook)
            {
                // mousePos is the cursor position read right after warping, so later deltas are
                // measured from the warp point.
                if (takeLookOrigin)
                {
                    SetCursorPos(800, 400);
                    mousePos = Input.mousePosition;
                    Debug.Log(mousePos);
                    takeLookOrigin = false;
                }
                else
                {
                    // Until the origin is taken, deltas are measured from the cursor itself.
                    if (lookFrames < 10)
                        mousePos = Input.mousePosition;
                    lookFrames++;
                    if (lookFrames == 10)
                        takeLookOrigin = true;
                }
                // mouselook affects x-axis of player and y-axis of camera
                transform.Rotate(0, (Input.mousePosition.x - mousePos.x) * mouseLookSens, 0);
                cam.transform.Rotate((Input.mousePosition.y - mousePos.y) * -mouseLookSens, 0, 0);
                // Undoes this frame's pitch when it lands between 80 and 280 degrees, keeping the
                // camera within 80 degrees of level both ways.
                if (cam.transform.rotation.eulerAngles.x < 360 - 80)
                    if(cam.transform.rotation.eulerAngles.x > 360 - 280)
                        cam.transform.Rotate((Input.mousePosition.y - mousePos.y) * mouseLookSens, 0, 0);
                // Re-centres the cursor each frame so the next frame's delta is measured from the
                // same point.
                SetCursorPos(800, 400);
            }
            if (Input.GetKey("1"))
                invSlot = 1;
            if (Input.GetKey("2"))
                invSlot = 2;
            if (Input.GetKeyDown("f"))
                flashLight.SetActive(!flashLight.activeSelf);
        }
		
	}

	void FixedUpdate () {
        // perform forces and velocities based on keyboard input
        if (isLocalPlayer)
        {
            if (Input.GetKey("w"))
            {
                if (Input.GetKey(KeyCode.LeftShift) && groundContacts > 0)
                {
                    rb.velocity += transform.forward * msSprint * Time.deltaTime;
                }
                else
                {
                    rb.velocity += transform.forward * msWalk * Time.deltaTime;
                }
                // Small upward nudge while moving, which lets the player ride over small ledges;
                // backward uses a smaller nudge.
                rb.velocity += new Vector3(0, 0.1f, 0);
            }
            if (Input.GetKey("s"))
            {
                if (Input.GetKey(KeyCode.LeftShift) && groundContacts > 0)
                    rb.velocity -= transform.forward * msSprint * Time.deltaTime;
                else
                    rb.velocity -= transform.forward * msWalk * Time.deltaTime;
                rb.velocity += new Vector3(0, 0.06f, 0);
            }
            if (Input.GetKey("d"))
            {
                if (Input.GetKey(KeyCode.LeftShift) && groundContacts > 0)
                    rb.velocity += strafe.transform.forward * msSprint * Time.deltaTime;
                else
                    rb.velocity += strafe.transform.forward * msWalk * Time.deltaTime;
                rb.velocity += new Vector3(0, 0.1f, 0);
            }
            if (Input.GetKey("a"))
            {
                if (Input.GetKey(KeyCode.LeftShift) && groundContacts > 0)
                    rb.velocity -= strafe.transform.forward * msSprint * Time.deltaTime;
                else
                    rb.velocity -= strafe.transform.forward * msWalk * Time.deltaTime;
                rb.velocity += new Vector3(0, 0.1f, 0);
            }
            // Shift plus space drives the jetpack; the same keys while grounded can also trigger a
            // jump in OnCollisionStay.
            if (Input.GetKey("space") && Input.GetKey(KeyCode.LeftShift))
            {
                // if both space bar and left shift are pressed, then use jetpack if there is fuel
                if (jetpackFuel > 1)
                {
                    // jetpack accelerates upwards by jetpackPower
                    rb.velocity += new Vector3(0, jetpackPower * Time.deltaTime, 0);
                    // fuel drains at jetpackDrainRate per second
                    jetpackFuel -= jetpackDrainRate * Time.deltaTime;
                    // after jetpack stops being used, it will take some time until fuel recharges
                    jetpackNextRecharge = Time.time + jetpackRechargeDelay;
                    jetpackFuelDisplay.text = "Fuel: " + Mathf.Round(jetpackFuel);
                }
            }
            // if not using jetpack and not at max fuel, then recharge back to full.
            if (jetpackFuel < 100 && jetpackNextRecharge <= Time.time)
            {
                jetpackFuel += jetpackRechargeRate * Time.deltaTime;
                if (jetpackFuel > 100)
                    jetpackFuel = 100;
                jetpackFuelDisplay.text = "Fuel: " + Mathf.Round(jetpackFuel);
            }
            // flashlight has a constant fuel drain rate while it is on
            if (flashLight.activeSelf)
                jetpackFuel -= flashlightDrainRate * Time.deltaTime;
        }
	}
    //convert translation to velocity magnitude
	float Sum(Vector3 input)
    {
        // Sum of absolute components, not the true length; velocity (3, 0, 3) gives 6, which
        // already blocks a jump.
        return MakePos(input.x) + MakePos(input.y) + MakePos(input.z);
    }
    //absolute value of a component
    float MakePos(float input)
    {
        if (input < 0)
        {
            input = -input;
        }
        return input;
    }
    void OnCollisionEnter(Collision collision)
    {
        if (!collision.collider.CompareTag("Wall"))
            groundContacts++;
        else
        {
            // Touching a wall item moves it to a random spot high above the map so it falls back
            // as a new pickup, and adds three walls to stock.
            collision.collider.gameObject.transform.position = new Vector3(Random.Range(-450, 450), 1000, Random.Range(-200, 200)); 
            wallPlacer.GetComponent<WallPlacer>().walls += 3;
        }
    }

    private void OnCollisionExit(Collision collision)
    {
        if (!collision.collider.CompareTag("Wall"))
            groundContacts--;
    }

    //jump when touching the ground and nearly still
    private void OnCollisionStay(Collision collision)
    {
        // Adds jumpPower every physics step the contact lasts while space is held, only when Sum
        // of velocity is under 5.
        if (isLocalPlayer && Input.GetKey("space") && groundContacts > 0 && Sum(rb.velocity) < 5)
            rb.velocity += new Vector3(0, jumpPower, 0);
    }
}
