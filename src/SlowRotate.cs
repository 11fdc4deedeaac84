/*
 * Tumbles the object each frame about a new random axis (each component 0–1), scaled by rotSpeed
 * and frame time.
 */
using UnityEngine;

public class SlowRotate : MonoBehaviour
{
    public float rotSpeed;
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        transform.Rotate(new Vector3(Random.Range(0.0f,1.0f), Random.Range(0.0f, 1.0f), Random.Range(0.0f, 1.0f)) * rotSpeed * Time.deltaTime);
    }
}
