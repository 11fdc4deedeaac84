using UnityEngine;

/// <summary>
/// Destroys its object deathTime seconds after it starts playing.
/// </summary>
public class Particle : MonoBehaviour
{
    public float deathTime = 3f;
    private ParticleSystem ps;
    // Start is called before the first frame update
    void Start()
    {
        ps = GetComponent<ParticleSystem>();
    }

    // Update is called once per frame
    void Update()
    {
        if(ps != null)
        {
            if (ps.isPlaying)
            {
                // Both branches schedule the same destroy, and it is scheduled again every frame;
                // the countdown does not restart.
                Destroy(gameObject, deathTime);
            }
            else
            {
                Destroy(gameObject, deathTime);
            }
        }
    }
}
