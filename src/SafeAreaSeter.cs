/*
 * Fits a RectTransform's anchors to the device safe area once, in Awake, by dividing
 * Screen.safeArea pixels by the screen size to get 0–1 anchor fractions.
 */
using UnityEngine;

public class SafeAreaSeter : MonoBehaviour
{
    private RectTransform rectTransform;
    private Rect safeArea;
    private Vector2 minAnchor;
    private Vector2 maxAnchor;

   public bool negative;

    private void Awake()
    {
        rectTransform = GetComponent<RectTransform>();
        safeArea = Screen.safeArea;

        minAnchor = safeArea.position;
        maxAnchor = minAnchor + safeArea.size;

        minAnchor.x /= Screen.width;
        minAnchor.y /= Screen.height;
        maxAnchor.x /= Screen.width;
        maxAnchor.y /= Screen.height;

        // With negative set, the rect spans only from the safe area's top edge up to the screen
        // top. For example, a safe top at 2320 on a 2400-pixel-high screen gives anchorMin.y of
        // about 0.967.
        if (negative)
        {
            rectTransform.anchorMin = new Vector2(0, maxAnchor.y);
            rectTransform.anchorMax = Vector2.one;
        }
        else
        {
          rectTransform.anchorMin = minAnchor;
           rectTransform.anchorMax = maxAnchor;
        }
    }
}
