/*
 * Moves a spark from target to target while the player object is hidden. Holding Vertical negative
 * reverses the direction. When the spark enters a FuseStart trigger after leaving its start, the
 * player is placed above that trigger, launched, and the spark is disabled.
 */
using UnityEngine;

public class SparkBehavior : MonoBehaviour
{
    private Rigidbody rb;

    private GameObject player;
    private Rigidbody rbplayer;

    private PlayerController playerScript;

    public Transform[] targets; // array of transforms to move between

    public float speed = 15.0f; // speed of movement

    private int current; // current transform targeted
     //needed to make spark return to starting point

    private Vector3 leftFrom;
    private bool leftFuseBox;
    private void Awake()
    {
        // Awake runs once, so every later OnEnable sends the spark back to the position it had
        // when first woken.
        leftFrom = this.gameObject.transform.position;
        
        rb = GetComponent<Rigidbody>();

        player = GameObject.FindWithTag("Player");
        rbplayer = player.GetComponent<Rigidbody>();
        playerScript = player.GetComponent<PlayerController>();
    }

    private void OnEnable()
    {
        // Each activation starts at target 0 with the fuse box not yet left.
        leftFuseBox = false;
        current = 0;
        this.gameObject.transform.position = leftFrom;

        // The player is hidden until OnTriggerEnter brings it back.
        player.gameObject.SetActive(false);
    }

    
    void Update()
    {
        float inputY = Input.GetAxis("Vertical");

        if(current<0 && transform.position != leftFrom)
        {
            Vector3 pos = Vector3.MoveTowards(transform.position, leftFrom, speed * Time.deltaTime);
            rb.MovePosition(pos);
        }
        else if (current >= 0 && transform.position != targets[current].position)
        {
            Vector3 pos = Vector3.MoveTowards(transform.position, targets[current].position, speed * Time.deltaTime);
            rb.MovePosition(pos);
        }
        else
        {
            
            // Zero input counts as forward, so the spark keeps advancing unless the axis is held
            // down.
            if(inputY < 0)
            {
                leftFuseBox = true;
                // The C# remainder keeps the sign, so stepping back from 0 gives -1, which the
                // first branch treats as returning to leftFrom; there it steps on as at a target.
                current = (current - 1) % targets.Length;
                Debug.Log("Current Target: " + current);
            }
            else
            {
                
                leftFuseBox = true;
                // This wraps around: with 3 targets, current 2 goes back to 0.
                current = (current + 1) % targets.Length;
                Debug.Log("Current Target: " + current);
            }
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        // The leftFuseBox check keeps the spark from firing on a FuseStart trigger before it
        // reaches a target.
        if(other.gameObject.tag == "FuseStart" && leftFuseBox == true)
        {
            player.gameObject.SetActive(true);

            Vector3 playerStart = new Vector3(other.transform.position.x, other.transform.position.y + 1.5f, other.transform.position.z);
            Vector3 playerToTarget = other.gameObject.transform.position - this.gameObject.transform.position;

            // The push is ten times the horizontal offset from spark to trigger, plus half the
            // jump height. An offset of (0.2, 0, -0.1) gives a velocity of (2, jumpHeight/2, -1).
            Vector3 shotPower = new Vector3(playerToTarget.x *10, playerScript.jumpHeight/2, playerToTarget.z * 10);


            player.gameObject.transform.position = playerStart;
            rbplayer.velocity = shotPower;

            // Disabling the spark means the next activation runs OnEnable again, which resets it
            // and hides the player.
            this.gameObject.SetActive(false);
        }
    }
}
