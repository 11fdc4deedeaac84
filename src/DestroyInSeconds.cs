using UnityEngine;

/// <summary>
/// Removes its GameObject timeUntilKill seconds after Start.
/// </summary>
public class DestroyInSeconds : MonoBehaviour
{

    public float timeUntilKill;
    // Start is called before the first frame update
    void Start()
    {
        Destroy(gameObject, timeUntilKill);
    }
}
