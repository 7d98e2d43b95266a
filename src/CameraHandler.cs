using UnityEngine;

/* ***CameraHandler***
 * This class take care of all operations related to the gameplay camera.
 * This includes camera offset and angle, music playback and free movement.
 */
public class CameraHandler : MonoBehaviour {
    /// <summary>
    /// Scales drag distance measured in screen fractions, so a full width drag moves the same
    /// amount on any resolution.
    /// </summary>
    public float mouseSpeed;
    public float keySpeed;
    public Vector3 cameraOffset;
    public Vector3 cameraAngles;
    bool isDragging;
    bool playMusic;
    Vector3 movementVector;
    Vector3 oldDragPosition;
    Transform mainCamera;
    AudioSource music;

    void Start() {
        playMusic = true;
        mainCamera = Camera.main.transform;
        music = GetComponent<AudioSource>();
    }

    /// <summary>
    /// Lerping by 0.5 each frame halves the gap every frame, so the speed depends on frame rate.
    /// </summary>
    void Update() {
        // Smooth camera transition from init pos
        mainCamera.localPosition = Vector3.Lerp(
            mainCamera.localPosition, 
            cameraOffset,
            0.5f
        );

        // Force camera angle
        mainCamera.localEulerAngles = cameraAngles;

        // Drag the camera with the right mouse button
        if (Input.GetMouseButton(1)) {
            // Records the starting point on the first dragged frame so the first delta is zero
            // instead of a jump.
            if (!isDragging) {
                oldDragPosition = new Vector2(
                    Input.mousePosition.x / Screen.width,
                    Input.mousePosition.y / Screen.height
                );
                isDragging = true;
            }
            float x = Input.mousePosition.x / Screen.width;
            float y = Input.mousePosition.y / Screen.height;
            Vector2 currentDragPosition = new Vector2(x, y);

            Vector2 diff = new Vector2(currentDragPosition.x - oldDragPosition.x,
                                       currentDragPosition.y - oldDragPosition.y);

            // Storing the current position makes each frame move only by its own delta.
            oldDragPosition = currentDragPosition;

            // Negated so the view follows the pointer like dragging the ground.
            float dragX = diff.x * -mouseSpeed;
            float dragZ = diff.y * -mouseSpeed;

            transform.Translate(dragX, 0, dragZ);
        } else {
            isDragging = false;

            // Freemove the camera for altering the offset
            float x = Input.GetAxis("Horizontal") * keySpeed * Time.deltaTime;
            // Vertical movement is doubled against horizontal.
            float z = (Input.GetAxis("Vertical") * keySpeed * 2 * Time.deltaTime);
            transform.Translate(x, 0, z);
        }
    }

    /// <summary>
    /// Stop restarts the track from the beginning on the next Play.
    /// </summary>
    public void ToggleMusic() {
        playMusic = !playMusic;
        if (playMusic) {
            music.Play();
        } else {
            music.Stop();
        }
    }
}
