/*
 * Patrols with a NavMeshAgent between randomly chosen points in transforms. It chases the player
 * whenever the player is at or below its height and returns to patrol when the player climbs above
 * it. Utensil hits cost one of three health points; at zero it spins in place smoking, and five
 * seconds later Explode leaves a big coal and destroys it. Touching the player sends the player
 * back to their spawn point.
 */
using UnityEngine;
using UnityEngine.AI;

public class RoombaController : MonoBehaviour
{
    public Transform[] transforms;
    private Transform goal;
    private NavMeshAgent agent;
    private bool aggro;
    public Transform player;
    private int health;

    public GameObject smoke;
    public GameObject bigCoal;
    // Start is called before the first frame update
    void Start()
    {
        health = 3;
        aggro = false;
        //set random patrol point
        goal = transforms[Random.Range(0, transforms.Length)];
        agent = GetComponent<NavMeshAgent>();
        agent.destination = goal.position;
    }

    // Update is called once per frame
    void Update()
    {
        if (health <= 0)
        {
            Die();
        }
        //reset destination
        if(agent.remainingDistance <= 2)
        {
            goal = transforms[Random.Range(0, transforms.Length)];
            agent.destination = goal.position;
        }
        //Aggro if the player is at or below our height
        if(player.position.y <= transform.position.y && !aggro)
        {
            aggro = true;
            agent.ResetPath();
            agent.SetDestination(player.position);
        }
        if(aggro)
        {
            agent.destination = player.position;
            // This check runs right after the chase destination is set, so dropping aggro replaces
            // that destination with a patrol point in the same frame.
            if(player.position.y > transform.position.y)
            {
                aggro = false;
                goal = transforms[Random.Range(0, transforms.Length)];
                agent.ResetPath();
                agent.SetDestination(goal.position);
            }
        }
    }
    private void Die()
    {
        agent.velocity = Vector3.zero;
        // Called every frame once health is at or below 0, so it turns 10 degrees per frame. Smoke
        // spawns while cos(2t) ≥ 0.99, a window of about 0.14 seconds every π seconds.
        transform.Rotate(Vector3.up * 10);
        if (Mathf.Cos(Time.time*2) >= .99f)
            Instantiate(smoke, transform.position, Quaternion.identity);
    }
    private void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.CompareTag("Utensil"))
        {
            health--;
            Destroy(collision.gameObject);
            Instantiate(smoke, transform.position, Quaternion.identity);
            agent.velocity = Vector3.zero;
            // Explode is scheduled only on the hit that brings health to exactly 0.
            if (health == 0)
            {
                Invoke("Explode", 5f);
            }
        }
        if (collision.gameObject.CompareTag("Player"))
        {
            collision.gameObject.GetComponent<PlayerController>().Spawnpoint();
        }
    }

    private void Explode()
    {
        Instantiate(bigCoal, transform.position, Quaternion.identity);
        Destroy(gameObject);
    }
}
