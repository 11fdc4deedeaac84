/*
 * Makes an object pushable by ensuring it has a Rigidbody with the configured mass, capping fast
 * vertical motion, and moving it back to its start position after it goes untouched long enough.
 * Any collision restarts a 20-second timer; after a reset, the timer restarts at 15 seconds
 * instead.
 */
using UnityEngine;

public class Pushable : MonoBehaviour
{
    public float mass;
    private Rigidbody myRb;
    private Collider myCollider;
    private Vector3 origin;

    private float respawnTime;
    // Start is called before the first frame update
    void Start()
    {
        respawnTime = 20f;
        origin = new Vector3(transform.position.x, transform.position.y, transform.position.z);
        if (GetComponent<Rigidbody>() != null)
        {
            myRb = GetComponent<Rigidbody>();
        }
        else
        {
            myRb = gameObject.AddComponent<Rigidbody>();

        }
        myRb.interpolation = RigidbodyInterpolation.Interpolate;
        if (GetComponent<Collider>() != null)
        {
            myCollider = GetComponent<Collider>();
        }
        else
        {
            myCollider = gameObject.AddComponent<Collider>();
        }
        myRb.mass = mass;
        myRb.isKinematic = false;
    }

    // Update is called once per frame
    void Update()
    {
        // Once vertical speed passes 15, the whole velocity is rescaled to length 15, so (0, −20,
        // 5) becomes about (0, −14.6, 3.6).
        if (Mathf.Abs(myRb.velocity.y) > 15)
            myRb.velocity = myRb.velocity.normalized * 15;
        respawnTime -= Time.deltaTime;
        if (respawnTime <= 0)
        {
            // Only the position resets; velocity and rotation carry over.
            transform.position = origin;
            respawnTime = 15f;
        }
    }
    private void OnCollisionEnter(Collision collision)
    {
        respawnTime = 20f;
    }
}
