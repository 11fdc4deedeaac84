using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Touching this with the player loads the scene with build index goToScene.
/// </summary>
public class EnterIcebox : MonoBehaviour
{
    public int goToScene;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    private void OnCollisionEnter(Collision collision)
    {
        // LoadSceneAsync runs again on every new player contact while loading.
        if(collision.gameObject.CompareTag("Player"))
        SceneManager.LoadSceneAsync(goToScene);
    }
}
