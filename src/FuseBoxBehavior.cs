/*
 * When the player hits this object while dashing, gives the player one jump and switches on the
 * first child; Start caches the tagged player's controller.
 */
using UnityEngine;

public class FuseBoxBehavior : MonoBehaviour
{
    private PlayerController playerScript;
    // Start is called before the first frame update
    void Start()
    {
        playerScript = GameObject.FindWithTag("Player").GetComponent<PlayerController>();
    }

    private void OnCollisionEnter(Collision other)
    {
        if(other.gameObject.tag == "Player")
        {
            if (playerScript.isDashing)
            {
                playerScript.jumps = 1;
                transform.GetChild(0).gameObject.SetActive(true);
            }
        }
    }
}
