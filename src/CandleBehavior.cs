using UnityEngine;

/// <summary>
/// Checkpoint: touching it stores the player's spawn point and lights the flame.
/// </summary>
public class CandleBehavior : MonoBehaviour
{
    private ParticleSystem ps;
    // Start is called before the first frame update
    void Start()
    {
        ps = GetComponent<ParticleSystem>();
        // Stopped at start so the flame only shows once the candle has been reached.
        ps.Stop();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void OnTriggerEnter(Collider collision)
    {
        if (collision.gameObject.CompareTag("Player"))
        {
            collision.gameObject.GetComponent<PlayerController>().SetSpawn();
            ps.Play();
        }
    }
}
