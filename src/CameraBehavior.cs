/*
 * Orbits a camera rig around a target. Each frame the rig snaps to the target, mouse motion yaws
 * and pitches it with roll removed and pitch clamped, and scroll input slides the child camera
 * between its starting local offset and maxDistance. Start must find a child named "Main Camera",
 * whose starting local y and z become the near limit.
 */
using UnityEngine;

public class CameraBehavior : MonoBehaviour
{
    public Transform target;
    private GameObject Camera;

    public float cameraSpeed = 1;
    private float camScroll;
    private Vector2 minDistance;
    public Vector2 maxDistance;

    public float horizontalRotationSpeed;
    public float verticalRotationSpeed;

    public float lowVerticalCameraClamp;
    public float highVerticalCameraClamp;

    // Start is called before the first frame update
    void Start()
    {
        Camera = transform.Find("Main Camera").gameObject;

        minDistance = new Vector2(Camera.transform.localPosition.y, Camera.transform.localPosition.z);
    }

    // Update is called once per frame
    void Update()
    {
        // Negated so that scrolling down gives a positive value, which moves the camera out toward
        // maxDistance.
        camScroll = -Input.mouseScrollDelta.y;

        Cursor.lockState = CursorLockMode.Locked;

        transform.position = target.position;
        float hor = Input.GetAxis("Mouse X");
        float vert = Input.GetAxis("Mouse Y");


        transform.Rotate(new Vector3(-vert * verticalRotationSpeed * Time.deltaTime, hor * horizontalRotationSpeed * Time.deltaTime, 0));
        // Rebuilds the rotation with zero roll, because Rotate about local axes can build up tilt.
        transform.rotation = Quaternion.Euler(transform.rotation.eulerAngles.x, transform.rotation.eulerAngles.y, 0);

        // Euler x reads back in the range 0–360, so looking down gives small values and looking up
        // wraps to near 360; the < 90 and > 90 checks pick the side to clamp. For example, a clamp
        // of 60 snaps x 70 to 60, and a low clamp of 30 snaps 300 to −30, which reads back as 330.
        if (transform.rotation.eulerAngles.x > highVerticalCameraClamp)
        {
            if (transform.rotation.eulerAngles.x < 90)
            {
                transform.rotation = Quaternion.Euler(highVerticalCameraClamp, transform.rotation.eulerAngles.y, 0);
            }
        }
        if (transform.rotation.eulerAngles.x < (360 - lowVerticalCameraClamp))
        {
            if (transform.rotation.eulerAngles.x > 90)
            {
                transform.rotation = Quaternion.Euler(-lowVerticalCameraClamp, transform.rotation.eulerAngles.y, 0);
            }
        }

        CameraScroll();
    }
    /// <summary>
    /// Moves at most cameraSpeed × deltaTime per frame toward the near or far offset, and only in
    /// frames with scroll input; the offset's x is always 0.
    /// </summary>
    private void CameraScroll()
    {
        if (camScroll < 0)
        {
            Camera.transform.localPosition = Vector3.MoveTowards(Camera.transform.localPosition, new Vector3(0, minDistance.x, minDistance.y), cameraSpeed * Time.deltaTime);
        }
        if (camScroll > 0)
        {
            Camera.transform.localPosition = Vector3.MoveTowards(Camera.transform.localPosition, new Vector3(0, maxDistance.x, maxDistance.y), cameraSpeed * Time.deltaTime);
        }
    }
}
