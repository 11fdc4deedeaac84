/*
 * Drives the player's Rigidbody from input each frame in a fixed order. Movement applies
 * camera-relative force and turning, Jumping refreshes ground state from a short downward ray and
 * handles held jumps, and Dashing starts a timed dash without gravity. Jumping sets the ground
 * state (airborn, jumps, canDash, justHit), and Movement reads it on the next frame, because
 * Movement runs first. A longer downward ray places and fades a blob shadow. Water triggers bounce
 * the player once and then return them to the saved spawn point, which checkpoints update through
 * SetSpawn.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerController : MonoBehaviour {

    public LayerMask jumpableMask;

    public float acceleration = 1;
    public float jumpAcceleration = 2;

    [Header("Control Stuff")]
    public float moveSpeed, turnSpeed, lerpSpeed, topSpeed, directionFaceSpeed;

    private float horAccelFactor;
    private float vertAccelFactor;
    /// <summary>
    /// Press state per axis, driven by AxisKey: 0 idle, 1 first frame at full deflection, 2 held, 3
    /// released.
    /// </summary>
    private float horAxisState;
    private float vertAxisState;


    private float jumpFactor;

    /// <summary>
    /// jumps is refilled to maxJumps whenever the 1-unit ground ray hits jumpableMask; other
    /// scripts set it to 1 directly.
    /// </summary>
    public float gripForce, jumpHeight, jumpVary, maxJumps, jumps;

    private Rigidbody myRb;

    [Header("Dash Control")]
    public float dashDistance;
    public float dashSpeed;
    private bool canDash;
    /// <summary>
    /// Public so FuseBoxBehavior and LatticeBehavior can check for a dash on contact.
    /// </summary>
    [HideInInspector] public bool isDashing;
    private bool airborn;
    public GameObject orientation;

    private Animator anim;
    public GameObject shadow;
    public GameObject smokeEmitter;
    private Material shadow_mat;

    /// <summary>
    /// Set by the first water touch and cleared on landing. While it is set, a second water touch
    /// respawns the player instead of bouncing them, and air input gets an extra push.
    /// </summary>
    private bool justHit;
    
    private Vector3 spawnPoint;
    private SoundManager sm;
    public bool doSound;
    void Start() {
        // The start position is the first spawn point until SetSpawn overwrites it.
        spawnPoint = new Vector3(transform.position.x, transform.position.y, transform.position.z);
        jumps = maxJumps;
        myRb = GetComponent<Rigidbody>();
        canDash = true;
        isDashing = false;

        if(doSound)
            sm = GameObject.FindGameObjectWithTag("SoundManager").GetComponent<SoundManager>();

        // Requires a child named "sputter sputter" that has an Animator.
        anim = transform.Find("sputter sputter").gameObject.GetComponent<Animator>();

        // Reading .material gives this renderer its own material instance, so setting _strength
        // leaves other objects using the material unchanged.
        shadow_mat = shadow.GetComponent<MeshRenderer>().material;
    }

    // Update is called once per frame
    void Update() {
        Movement();
        Jumping();
        Dashing();

        anim.SetFloat("horMove", Input.GetAxis("Horizontal"));

        RaycastHit hit;
        // The 20-unit ray sets the shadow fade as hit distance / 20, so standing 5 units above
        // ground gives 0.25. A hit on another layer leaves the shadow as it was; only a miss hides
        // it.
        if (Physics.Raycast(transform.position, -Vector3.up, out hit, 20)) {
            if (hit.transform.gameObject.layer == LayerMask.NameToLayer("Jumpable")) {
                shadow.GetComponent<MeshRenderer>().enabled = true;
                shadow.transform.position = new Vector3(hit.point.x, hit.point.y  + .05f, hit.point.z );
                float shadow_strength = hit.distance / 20;
                shadow_mat.SetFloat("_strength", shadow_strength);
                shadow.transform.rotation = Quaternion.FromToRotation(transform.up, hit.normal);
            }
        }
        else {
            shadow.GetComponent<MeshRenderer>().enabled = false;
            shadow.transform.Rotate(new Vector3(0, 0, 0));
        }
        Debug.DrawRay(transform.position, -Vector3.up * hit.distance, Color.red);
        
    }

    private void OnCollisionEnter(Collision collision) {
        if(collision.gameObject.layer == 9) {
            // The jump animation ends only if a 1.5-unit ray down also hits jumpableMask, so a
            // side contact with a layer 9 object does not end it.
            if (Physics.Raycast(transform.position, -Vector3.up, 1.5f , jumpableMask)) {
                anim.SetBool("isJumping", false);
            }
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        // First water touch since landing: smoke, one jump left, no dash, and an upward bounce of
        // jumpHeight that keeps a fifth of horizontal speed. For example, velocity (10, −3, 5)
        // with jumpHeight 8 becomes (2, 8, 1).
        if (other.gameObject.CompareTag("Water")&&!justHit)
        {
            Instantiate(smokeEmitter, transform.position, Quaternion.identity);
            jumps = 1;
            canDash = false;
            Vector3 playerJump = new Vector3(myRb.velocity.x / 5, jumpHeight, myRb.velocity.z / 5);
            myRb.velocity = playerJump;
            justHit = true;
        }
        else if (other.gameObject.CompareTag("Water"))
        {
            Instantiate(smokeEmitter, transform.position, Quaternion.identity);
            // Respawns half a second later by method name, so renaming Spawnpoint breaks this
            // Invoke.
            Invoke("Spawnpoint", 0.5f);
        }
    }
    public void Spawnpoint()
    {
        transform.position = spawnPoint;
    }

    private void Movement() {
        // The falling flag is raised only from the Running or Falling animator states, so other
        // airborne states keep it off.
        if (airborn && (anim.GetCurrentAnimatorStateInfo(0).IsName("Running") || anim.GetCurrentAnimatorStateInfo(0).IsName("Falling")))
            anim.SetBool("isFalling", true);
        else
            anim.SetBool("isFalling", false);

        float rot = lerpSpeed;
        float hor = Input.GetAxis("Horizontal");
        

        float vert = Input.GetAxis("Vertical");
        

        horAxisState = AxisKey(hor, horAxisState);
        vertAxisState = AxisKey(vert, vertAxisState);

        if (hor > 0 || hor < 0) {
            horAccelFactor = Acceleration(horAccelFactor, horAxisState);
        } else {
            horAccelFactor = 0;
        }

        if (vert > 0 || vert < 0) {
            vertAccelFactor = Acceleration(vertAccelFactor, vertAxisState);
        } else {
            vertAccelFactor = 0;
        }

        if (isDashing) {
            // During a dash, velocity is forced each frame to dashSpeed along the facing direction
            // with y zeroed, which overrides input.
            Vector3 vel = transform.forward * dashSpeed;
            vel.y = 0;
            myRb.velocity = vel;
        }
        if (!isDashing) {
            if (airborn) {
                // In the air, turning uses a fixed fraction of 0.02 per frame, so direction
                // changes slowly mid-jump.
                rot = .02f;
            }
            else {
                rot = lerpSpeed;
            }

            if ((vert > 0 || vert < 0 || hor > 0 || hor < 0) && !anim.GetBool("isJumping"))
                anim.SetBool("isRunning", true);
            else
                anim.SetBool("isRunning", false);

            // The speed cap compares only the forward part of velocity in local space, so sideways
            // speed does not count toward topSpeed.
            float vertMag = transform.InverseTransformDirection(myRb.velocity).z;
            if (vert != 0) {
                if (vertMag < topSpeed) {
                    if (!airborn) {
                        // Ground force scales with vertAccelFactor, which is 0 until AxisKey sees
                        // full deflection and then ramps to 1 over 1/acceleration seconds.
                        myRb.AddForce(transform.forward * moveSpeed * vertAccelFactor);
                    } else {
                        if (justHit) {
                            myRb.AddForce(new Vector3(orientation.transform.TransformDirection(Vector3.forward).x/2, 0, orientation.transform.TransformDirection(Vector3.forward).z) * vert * moveSpeed / 3);
                        } 
                        else {
                            Debug.Log("moving in air");
                        }

                    }
                    // This camera-relative push at 0.3 of moveSpeed is added on the ground and in
                    // the air alike, on top of the branch above.
                    myRb.AddForce(new Vector3(orientation.transform.TransformDirection(Vector3.forward).x, 0, orientation.transform.TransformDirection(Vector3.forward).z) * vert * moveSpeed * .3f);
                }
                if (vert > 0) {
                    transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(transform.rotation.eulerAngles.x, orientation.transform.rotation.eulerAngles.y, transform.rotation.eulerAngles.z), rot);
                } else if (vert < 0) {
                    transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(transform.rotation.eulerAngles.x, orientation.transform.rotation.eulerAngles.y + 180, transform.rotation.eulerAngles.z), rot);
                }
            }
            if (hor != 0) {
                if (vertMag < topSpeed) {
                    if (!airborn)
                        myRb.AddForce(orientation.transform.right * hor * (moveSpeed * horAccelFactor));
                    else
                        myRb.AddForce(orientation.transform.right * hor * (moveSpeed * .3f));
                }
                // When both axes are held, this sideways turn runs after the forward one, so both
                // Lerps apply in the same frame.
                transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(transform.rotation.eulerAngles.x, orientation.transform.rotation.eulerAngles.y + 90 * hor, transform.rotation.eulerAngles.z), rot);
            }
        }

        // Grip applies on the ground only: with no input in the air, horizontal momentum is kept.
        if (hor == 0 && vert == 0 && !airborn) {
            myRb.velocity = Vector3.Lerp(myRb.velocity, new Vector3(0, myRb.velocity.y, 0), gripForce);
        }
    }

    private void Jumping() {
        // Landing refills jumps and the dash and ends the water-bounce state.
        if(Physics.Raycast(transform.position, -Vector3.up, 1f, jumpableMask)) {
            jumps = maxJumps;
            canDash = true;
            airborn = false;
            justHit = false;
        } else {
            airborn = true;
        }
        // Holding Jump grows jumpFactor by jumpAcceleration per second, up to 1; a
        // jumpAcceleration of 2 reaches 1 after half a second.
        if (Input.GetButton("Jump")) {
            jumpFactor += Time.deltaTime * jumpAcceleration;
            jumpFactor = Mathf.Clamp(jumpFactor, 0, 1);
        }

        if (Input.GetButtonUp("Jump")) {
            // Each release spends one jump and resets the charge for the next press.
            jumps -= 1;
            jumpFactor = 0;
        }

        // While Jump is held and charging, vertical velocity is set to jumpHeight × jumpFactor, so
        // jumpHeight 10 at factor 0.4 gives 4. The velocity stops being applied once the factor
        // reaches 1.
        if (Input.GetButton("Jump") && jumps > 0 && jumpFactor < 1) {
            canDash = true;
            myRb.velocity = new Vector3(myRb.velocity.x, jumpHeight * jumpFactor, myRb.velocity.z);
            anim.SetBool("isJumping", true);
        }

        //this is for playing the different jump sounds
        if (doSound && Input.GetButtonDown("Jump") && jumps != 0)
        {
            // jumps still equals maxJumps on the first press and maxJumps − 1 on the second,
            // because the count drops only on release.
            if (jumps == maxJumps)
                sm.PlaySound("Jump1");

            if (jumps == maxJumps-1)
                sm.PlaySound("Jump2");
        }

    }

    private void Dashing() {
        if (Input.GetButtonDown("Dash") && canDash) {
            if (doSound)
                sm.PlaySound("Dash");
            canDash = false;
            isDashing = true;
            myRb.useGravity = false;
            // dashDistance serves as the dash duration in seconds before StopDash runs.
            Invoke("StopDash", dashDistance);
        }

    }

    private void StopDash() {
        isDashing = false;
        myRb.useGravity = true;
        // Ending a dash zeroes all velocity, including any fall speed, and restores gravity.
        myRb.velocity = Vector3.zero;
    }

    public void SetSpawn()
    {
        spawnPoint = new Vector3(transform.position.x, transform.position.y, transform.position.z);
    }

    /// <summary>
    /// Advances the press state one step per frame. Idle moves to 1 only when |axis| ≥ 1, and 1
    /// moves to 2 on the next frame. State 2 waits for the axis to return to exactly 0, and 3
    /// returns to idle on the following frame.
    /// </summary>
    private float AxisKey(float axis, float axisState) {
        switch (axisState) {
            case 0:
                if (axis >= 1 || axis <= -1) {
                    axisState = 1;
                }
                break;
            case 1:
                axisState = 2;
                break;
            case 2:
                if (axis == 0) {
                    axisState = 3;
                }
                break;
            case 3:
                axisState = 0;
                break;
        }
        return axisState;
    }


    /// <summary>
    /// Ramps the factor by deltaTime × acceleration in states 1 and 2, capped at 1, and zeroes it
    /// in state 3; state 0 leaves it unchanged.
    /// </summary>
    private float Acceleration(float accelFactor, float axisState) {
        switch (axisState) {
            case 1:
                
                accelFactor += Time.deltaTime * acceleration;
                if (accelFactor >= 1) {
                    accelFactor = 1;
                }
                break;
            case 2:

                accelFactor += Time.deltaTime * acceleration;
                if (accelFactor >= 1) {
                    accelFactor = 1;
                }
                break;
            case 3:
                accelFactor = 0;

                break;
        }
        return accelFactor;
    }

    IEnumerator JumpAmount(float airTime) {
        yield return new WaitForSeconds(airTime);
        jumps -= 1;
    }
}
