/*
 * Keeps one music-switching object alive across scenes. Each time a scene loads, it silences the
 * SoundManager on the same object and starts a track picked by the active scene's build index.
 */
using UnityEngine;
using UnityEngine.SceneManagement;


public class MusicSwitching : MonoBehaviour
{
    private SoundManager sm;

    private void OnEnable()
    {
        // The count includes this instance, so any other result means there is another copy, and
        // this one destroys its own object.
        if (FindObjectsOfType<MusicSwitching>().Length != 1)
        {
            Destroy(this.gameObject);
        }

        sm = GetComponent<SoundManager>();
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        sm.Shush();

        Scene activeScene = SceneManager.GetActiveScene();

        // Indexes 1 and 3 both play "Level 1". Any index outside 0 to 5 leaves the music silent.
        switch (activeScene.buildIndex)
        {
            case 0:
                sm.PlaySound("Main Menu");
                break;
            case 1:
                sm.PlaySound("Level 1");
                break;
            case 2:
                sm.PlaySound("Level 2");
                break;
            case 3:
                sm.PlaySound("Level 1");
                break;
            case 4:
                sm.PlaySound("Level 4");
                break;

            case 5:
                sm.PlaySound("Level 3I");
                break;
        }
    }

    private void OnDisable()
    {
        // Unsubscribing stops a disabled object from still reacting to scene loads.
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
