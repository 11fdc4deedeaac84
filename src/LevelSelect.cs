using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

/// <summary>
/// Menu: unlocks the cursor the camera locked and selects the first button for keyboard or pad
/// navigation.
/// </summary>
public class LevelSelect : MonoBehaviour
{
    public Button[] myButtons;
    private int curButton;
    // Start is called before the first frame update
    void Start()
    {
        Cursor.lockState = CursorLockMode.None;

        curButton = 0;
        // Needs myButtons to have at least one entry and an EventSystem in the scene.
        EventSystem.current.SetSelectedGameObject(myButtons[curButton].gameObject);
    }

    // Update is called once per frame
    void Update()
    {

    }
    /// <summary>
    /// Meant for button OnClick; index is the build index of the scene.
    /// </summary>
    public void GoToScene(int index)
    {
        SceneManager.LoadSceneAsync(index);
    }
}
