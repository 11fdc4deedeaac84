using UnityEngine;

public class SlowHover : MonoBehaviour
{
    public float hoverVary;
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // The cosine flips the sign of the per-frame step, so the object bobs up and down.
        transform.Translate(Vector3.up * Mathf.Cos(Time.time) * hoverVary);
    }
}
