using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Level state: the coal count shown on screen and the big-coal goal that ends the level.
/// </summary>
public class GameManager : MonoBehaviour
{
    public TextMeshProUGUI currentCharcoalText;

    /// <summary>
    /// Static, so the count carries across scene loads unless it is reset somewhere.
    /// </summary>
    [HideInInspector] public static int currentCharcoal;
    public int goalBigCharcoals;
    public static int currentBigCharcoals;

    public GameObject bigCoalHolder;
    public GameObject bigCoal;
    public Sprite gotCoal;
    Image[] coals;
    // Start is called before the first frame update
    void Start()
    {
        currentBigCharcoals = 0;
        // One UI icon is made per big coal required; GetBigCoal swaps them in order.
        coals = new Image[goalBigCharcoals];
        for(int i = 0; i < goalBigCharcoals; i++)
        {
            coals[i] = BigCharcoalInstance().GetComponent<Image>();
        }
    }

    // Update is called once per frame
    void Update()
    {
        currentCharcoalText.text = currentCharcoal.ToString();
        if(currentBigCharcoals == goalBigCharcoals)
        {
            // Goes back to scene 0 once the goal is met, then stops so the load is asked for only
            // once; a goal of 0 does this on the first frame.
            SceneManager.LoadSceneAsync(0);
            enabled = false;
        }
    }
    private GameObject BigCharcoalInstance()
    {
        return Instantiate(bigCoal, bigCoalHolder.transform);
    }
    public void GetBigCoal()
    {
        // A call after the goal is reached would index past the icon array.
        coals[currentBigCharcoals].sprite = gotCoal;
        currentBigCharcoals++;
    }
}
