using UnityEngine;

/// <summary>
/// Collectible that flies to the player on touch and counts itself when it arrives.
/// </summary>
public class CharcoalBehavior : MonoBehaviour
{
    Vector3 target;
    SoundManager sm;
    public bool doSound;
    // Start is called before the first frame update
    void Start()
    {
        if (doSound)//since we do this script to regular coal aswell
            sm = GameObject.FindGameObjectWithTag("SoundManager").GetComponent<SoundManager>();
        // Vector3.zero means "not collected yet", so a player standing exactly at the origin would
        // never draw the coal.
        target = Vector3.zero;
    }

    // Update is called once per frame
    void Update()
    {
        if (target != Vector3.zero)
        {
            transform.position = Vector3.Lerp(transform.position, target, .1f);
            // Arrival is tested on x alone; each frame it closes 10% of the distance toward a
            // target fixed at the moment of touch.
            if (Mathf.Abs(transform.position.x - target.x) < .1)
            {
                // Counted just before Destroy, so each coal adds one only once.
                GameManager.currentCharcoal++;
                if (doSound)
                    sm.PlaySound("CoalGet");
                Destroy(gameObject);
            }
        }

    }

    private void OnTriggerEnter(Collider collision)
    {
        if (collision.gameObject.CompareTag("Player"))
        {
            target = collision.gameObject.transform.position;
        }                
    }
}
