using UnityEngine;

public class WoodBehaviour : MonoBehaviour
{
    Renderer myRend;

    [Tooltip("The time it takes before the wood breaks")]
    [SerializeField] public float timeToBurn;

    private float currentHealth;
    public float speedOfBurn;
    public float speedOfRegeneration;
    bool burning;

    public float respawnTime;



    // Start is called before the first frame update
    void Start()
    {
        burning = false;

        currentHealth = 0f;
        myRend = GetComponent<Renderer>();
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.CompareTag("Player"))
        {
            burning = true;
        }
    }

    private void OnCollisionExit(Collision collision)
    {
        if (collision.gameObject.CompareTag("Player"))
        {
            burning = false;
        }
    }

    // Update is called once per frame
    void Update()
    {
        //if the player is burning
        if (burning == true)
        {
            // These are per-frame steps, not scaled by time. A speedOfBurn of 0.01 reaches the
            // 0.75 break point in 75 frames.
            currentHealth += speedOfBurn;
        }
        else
        {
            currentHealth -= speedOfRegeneration;
        }



        // The shader gets the health value each frame, kept in 0..1 as the clamp below does.
        myRend.material.SetFloat("_Visibility", Mathf.Clamp(currentHealth, 0, 1));

        //Clamp health bar to prevent error
        if (currentHealth < 0f )
        {
            currentHealth = 0;
        }
        if (currentHealth > 1f)
        {
            currentHealth = 1f;
        }

        //Once burning has finished
        if (currentHealth >= 0.75f && GetComponent<BoxCollider>().enabled == true)
        {
            // The enabled check stops EnableCollider being scheduled again every frame while
            // health stays at or above 0.75.
            GetComponent<BoxCollider>().enabled = false;
            Invoke("EnableCollider", respawnTime);
        } 

        
    }

    void EnableCollider()
    {
        GetComponent<BoxCollider>().enabled = true;
        // Cleared so health regenerates until the player lands on the plank again.
        burning = false;
    }
}
