/*
 * Swaps the player for this burning object. Enabling it moves it level with the player and hides
 * the player. Each frame, keyboard axes push and turn its Rigidbody relative to the orientation
 * object. Leaving a trigger restores the player near the exit point with an upward and forward
 * launch, and then this object disables itself. Awake must cache the player's Rigidbody and
 * PlayerController before OnEnable runs, because OnEnable reads the player's position.
 */
using UnityEngine;

public class BurnUpBehavior : MonoBehaviour
{
    private Rigidbody myRb;
    public float accelteration = 1f;
    private GameObject player;
    private Rigidbody rbplayer;
    private PlayerController playerScript;
    public Transform[] targets;
    private Vector3 leftFrom;
    private bool leftFuseBox;

    [Header("Control Stuff")]
    public float moveSpeed, turnSpeed, lerpSpeed, topSpeed, directionFaceSpeed, gripForce;

    private float horAccelFactor;
    private float vertAccelFactor;
    private float horAxisState;
    private float vertAxisState;

    public float horzFraction;

    public GameObject orientation;

    void Awake()
    {
        myRb = GetComponent<Rigidbody>();
        player = GameObject.FindWithTag("Player");
        rbplayer = player.GetComponent<Rigidbody>();
        playerScript = player.GetComponent<PlayerController>();
    }
    private void OnEnable()
    {
        // Keeps this object's own x but takes the player's z, and a height one unit above the
        // player.
        gameObject.transform.position = new Vector3(gameObject.transform.position.x, player.transform.position.y + 1, player.transform.position.z);
        // The player is hidden rather than destroyed, so OnTriggerExit can reactivate it and reuse
        // the cached references.
        player.gameObject.SetActive(false);
        
    }

    void Update()
    {
        Movement();
    }

    private void Movement()
    {
        float rot = lerpSpeed;
        float hor = Input.GetAxis("Horizontal");
        float vert = Input.GetAxis("Vertical");

        // Any nonzero axis value of either sign counts as held; releasing the axis resets the
        // factor to 0.
        if (hor > 0 || hor < 0)
        {
            horAccelFactor = Acceleration(horAccelFactor, horAxisState);
        }
        else
        {
            horAccelFactor = 0;
        }
        if (vert > 0 || vert < 0)
        {
            vertAccelFactor = Acceleration(vertAccelFactor, vertAxisState);
        }
        else
        {
            vertAccelFactor = 0;
        }

        if (vert != 0)
        {
            // Force is added only while speed is below topSpeed, so the cap stops further pushing
            // but does not slow the body.
            if (myRb.velocity.magnitude < topSpeed)
            {
                myRb.AddForce(transform.up * moveSpeed * vert);
            }
            if (vert > 0)
            {
                // lerpSpeed is the Lerp fraction applied each frame, so 0.1 closes a tenth of the
                // remaining turn toward the orientation's yaw; backward input aims 180 degrees
                // away.
                transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(transform.rotation.eulerAngles.x, orientation.transform.rotation.eulerAngles.y, transform.rotation.eulerAngles.z), rot);
            }
            else if (vert < 0)
            {
                transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(transform.rotation.eulerAngles.x, orientation.transform.rotation.eulerAngles.y + 180, transform.rotation.eulerAngles.z), rot);
            }
        }
        if (hor != 0)
        {
            if (myRb.velocity.magnitude < topSpeed)
            {
                // Sideways force is scaled by horzFraction: moveSpeed 10, hor 1 and horzFraction
                // 0.5 give a force of 5 along local forward.
                myRb.AddForce(transform.forward * moveSpeed * hor * horzFraction);

            }
            // The yaw target is the orientation's yaw plus 90 times the axis value, so full right
            // faces +90 and full left faces −90.
            transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(transform.rotation.eulerAngles.x, orientation.transform.rotation.eulerAngles.y + 90 * hor, transform.rotation.eulerAngles.z), rot);
        }

        if (hor == 0 && vert == 0)
        {
            // With no input, horizontal velocity eases toward zero by gripForce each frame while
            // vertical velocity is kept, so a fall continues.
            myRb.velocity = Vector3.Lerp(myRb.velocity, new Vector3(0, myRb.velocity.y, 0), gripForce);
        }



    }
    /// <summary>
    /// Ramps accelFactor by deltaTime × accelteration while axisState is 1 or 2, capped at 1, and
    /// resets it on state 3; any other state returns it unchanged. With accelteration 1 at 60 fps,
    /// it adds about 0.017 per frame and reaches 1 after one second.
    /// </summary>
    private float Acceleration(float accelFactor, float axisState)
    {
        switch (axisState)
        {
            case 1:

                accelFactor += Time.deltaTime * accelteration;
                if (accelFactor >= 1)
                {
                    accelFactor = 1;
                }
                break;
            case 2:

                accelFactor += Time.deltaTime * accelteration;
                if (accelFactor >= 1)
                {
                    accelFactor = 1;
                }
                break;
            case 3:
                accelFactor = 0;

                break;
        }
        return accelFactor;
    }
    private void OnTriggerExit(Collider other)
    {
        // Starts as this object's offset from the trigger. Then x is replaced by an absolute world
        // x one unit left of this object, and y is raised by 15.
        Vector3 tempPos = gameObject.transform.position - other.transform.position;
        
        tempPos.x = gameObject.transform.position.x -1;
        tempPos.y += 15;
        
        player.gameObject.SetActive(true);
        // The launch is half the player's jumpHeight upward, plus ten times the z offset along z:
        // leaving 0.5 units on the trigger's +z side gives a z speed of 5.
        Vector3 playerJump = new Vector3(0, playerScript.jumpHeight / 2, tempPos.z * 10);
        // y and z are still relative to the trigger; its position puts them back in the world.
        tempPos += new Vector3(0, other.transform.position.y, other.transform.position.z);

        player.gameObject.transform.position = tempPos;
        rbplayer.velocity = playerJump;

        // Deactivating stops updates here; the next enable repositions this object through
        // OnEnable.
        gameObject.SetActive(false);
        
    }
}
