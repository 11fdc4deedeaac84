/*
 * Shows a dialogue box line by line while the player is inside this trigger. Entering opens the
 * first line, each left click advances, and leaving or passing the last line closes the box. Text
 * appears one character every 0.01 seconds through a coroutine that restarts itself and grows
 * displayString, which Update copies into the text each frame. A curLine of −1 means no dialogue
 * is showing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.SceneManagement;

public class Dialogue : MonoBehaviour
{
    public GameObject dialogBox;
    private GameObject myDialogBox;
    private TextMeshProUGUI dialogText;

    public string[] lines;
    private int curLine;
    private string displayString;
    private int displayChar;
    private int lineLength;
    private float typeWriterTime;

    private void Awake()
    {
        typeWriterTime = .01f;

        // Each instance gets its own copy of the dialogBox prefab, hidden until the player
        // arrives.
        myDialogBox = Instantiate(dialogBox);
        dialogText = myDialogBox.GetComponentInChildren<TextMeshProUGUI>();
        myDialogBox.SetActive(false);
        curLine = -1;
    }

    // Update is called once per frame
    void Update()
    {
        if (curLine != -1)
        {
            myDialogBox.SetActive(true);
            dialogText.text = displayString;

            if (Input.GetMouseButtonDown(0))
            {

                NextLine();

            }

        }
        else
        {
            myDialogBox.SetActive(false);
        }
    }
    private void NextLine()
    {
        // After the last line, or at once when lines is empty, the box closes instead of indexing
        // past the array.
        if (curLine + 1 == lines.Length)
        {
            curLine = -1;
            myDialogBox.SetActive(false);
            return;
        }
        displayString = "";
        curLine++;
        lineLength = lines[curLine].Length;
        displayChar = 0;
        StartCoroutine(TypeWrite());
    }
    IEnumerator TypeWrite()
    {
        
        yield return new WaitForSeconds(typeWriterTime);
        // Stops typing if the player left or the dialogue ended during the wait.
        if (curLine != -1)
        {
            char[] tempString = lines[curLine].ToCharArray();
            // The length check keeps the final pass from indexing past the line: for "Hi", the
            // passes add 'H', then 'i', and a third pass at displayChar 2 adds nothing and stops.
            if (displayString.Length != lineLength)
            {
                displayString += tempString[displayChar];
            }

            if (displayChar < tempString.Length)
            {
                displayChar++;
                StartCoroutine(TypeWrite());
            }
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            myDialogBox.SetActive(true);
            
            curLine = -1;
            NextLine();

        }
    }
    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            curLine = -1;
            myDialogBox.SetActive(false);

        }
    }
}
