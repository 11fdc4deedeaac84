/*
 * On contact with a dashing player, sets the player's jumps to 1 and activates the first child;
 * Start caches the tagged player's controller first.
 */
using UnityEngine;

public class LatticeBehavior : MonoBehaviour
{
    private PlayerController playerScript;
    // Start is called before the first frame update
    void Start()
    {
        playerScript = GameObject.FindWithTag("Player").GetComponent<PlayerController>();
    }

    private void OnCollisionEnter(Collision other)
    {
        if (other.gameObject.tag == "Player")
        {
            if (playerScript.isDashing)
            {
                playerScript.jumps = 1;
                transform.GetChild(0).gameObject.SetActive(true);
            }
        }
    }
}
