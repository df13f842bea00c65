/*
 * Shakes the camera: ShakeCamera stops any running shake and starts a coroutine. Every frame until
 * the duration passes, that coroutine offsets the camera's local rotation by Perlin noise whose
 * size the damper curve fades out, then restores the rotation captured in Start. Two other
 * coroutines apply the same noise to the local position or to the projection matrix.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CameraShake : MonoBehaviour
{
    /// <summary>
    /// Only the first instance to wake is stored; later ones leave it unchanged.
    /// </summary>
    public static CameraShake Instance {get; private set;}
    public Camera mainCamera;

    private Vector3 originalPos;
    private Quaternion originalRot;

    public float duration = 2f;
    public float speed = 20;          // The noise values get added into the axels at relative speeds
    public float magnitude = 2f;    // Screen shake magnitude (This number times two is the total magnitude)

    // This custom animation curve deals with the damping of the shake magnitude
    public AnimationCurve damper = new AnimationCurve(
    new Keyframe(0, 1), new Keyframe(0.9f, 0.33f, -2f, -2f), new Keyframe(1, 0, -5.65f, -5.65f));

    private void Awake()
    {
        if (Instance == null)
            Instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        // Read once, so every shake returns the camera to its Start pose rather than to its pose
        // when the shake began.
        originalPos = mainCamera.transform.localPosition;
        originalRot = mainCamera.transform.localRotation;
    }

    public void ShakeCamera()
    {
        // Stopping first restarts the timer instead of running two shakes at once.
        StopAllCoroutines();
        StartCoroutine(ShakeRotation(mainCamera.transform, originalRot, duration, speed, magnitude, damper));
    }

    private IEnumerator ShakePosition(Transform transform, Vector3 originalPosition, 
    float duration, float speed, float magnitude, AnimationCurve damper = null)
    {
        float elapsed = 0.0f;

        while (elapsed < duration)
        {
            elapsed += Time.deltaTime;

            // elapsed/duration runs from near 0 to 1. With magnitude 2, the curve gives 0.33 at
            // 0.9, so damperedMag is 0.66, and it reaches 0 at the end.
            float damperedMag = (damper != null) ? damper.Evaluate(elapsed / duration) * magnitude : magnitude;

            // Subtracting half the magnitude centres the noise on zero: Perlin output of about 0
            // to 1 with damperedMag 2 gives an offset of about -1 to 1.
            float x = Mathf.PerlinNoise(Time.time * speed, 0.0f) * damperedMag - (damperedMag / 2); // Keskmisega 0 todennäosusega saad negatiivse mòõte
            float y = Mathf.PerlinNoise(0.0f, Time.time * speed) * damperedMag - (damperedMag / 2);

            transform.localPosition = new Vector3(originalPosition.x + x, originalPosition.y + y, originalPosition.z);

            yield return null;
        }

        transform.localPosition = originalPosition;
    }
    private IEnumerator ShakeRotation(Transform transform, Quaternion originalRotation,
    float duration, float speed, float magnitude, AnimationCurve damper = null)
    {
        Vector3 originalEuler = originalRotation.eulerAngles;
        float elapsed = 0.0f;
        while (elapsed < duration)
        {
            elapsed += Time.deltaTime;
            float damperedMag = (damper != null) ? damper.Evaluate(elapsed / duration) * magnitude : magnitude;

            float x = 0;
            float y = Mathf.PerlinNoise(0.0f, Time.time * speed) * damperedMag - (damperedMag / 2);
            // A separate noise row at half speed makes roll drift more slowly than yaw.
            float z = Mathf.PerlinNoise(0.5f, Time.time * speed * 0.5f) * damperedMag - (damperedMag / 2);


            mainCamera.transform.localRotation = Quaternion.Euler(new Vector3(originalEuler.x + x, originalEuler.y + y, originalEuler.z + z));
            yield return null;
        }
        mainCamera.transform.localRotation = originalRotation;
    }

    private IEnumerator ShakeCameraProjection(Camera camera, float duration, float speed, float magnitude, AnimationCurve damper = null)
    {
        float elapsed = 0.0f;

        while (elapsed < duration)
        {
            elapsed += Time.deltaTime;

            float damperedMag = (damper != null) ? damper.Evaluate(elapsed / duration) * magnitude : magnitude;

            float x = Mathf.PerlinNoise(Time.time * speed, 0.0f) * damperedMag - (damperedMag / 2); // Keskmisega 0 todennäosusega saad negatiivse mòõte
            float y = Mathf.PerlinNoise(0.0f, Time.time * speed) * damperedMag - (damperedMag / 2);

            // Frustum height at the near plane; for example, near plane 0.3 and field of view 60
            // give 0.6 × tan 30° ≈ 0.35.
            float frustrumHeight = 2.0f * camera.nearClipPlane * Mathf.Tan(camera.fieldOfView * 0.5f * Mathf.Deg2Rad);
            float frustrumWidth = frustrumHeight * camera.aspect;

            Matrix4x4 mat = camera.projectionMatrix;

            // These entries shift the image off-centre; dividing by the near-plane size turns the
            // offset into normalized units.
            mat[0, 2] = 2f * x / frustrumWidth;
            mat[1, 2] = 2f * y / frustrumHeight;
            camera.projectionMatrix = mat;

            yield return null;
        }

        camera.ResetProjectionMatrix();
    }
}
