/*
 * Caps the frame rate at 60 and widens the main orthographic camera so at least targetWidth world
 * units fit across.
 */
using UnityEngine;

public class CameraSizeManager : MonoBehaviour
{
    [SerializeField] float targetWidth = 4f;

    Camera camera;
    // Start is called before the first frame update
    void Start()
    {
        Application.targetFrameRate = 60;

        camera = Camera.main;

        // Visible width in world units. For example, size 5 with aspect 0.3 gives 3, which is
        // below 4, so the size becomes 4/3 * 5 ≈ 6.67 and the width becomes 4.
        float visibleWidth = (camera.orthographicSize * 2) * camera.aspect;

        if (visibleWidth < targetWidth)
            camera.orthographicSize = (targetWidth / visibleWidth) * camera.orthographicSize;

    }
}
