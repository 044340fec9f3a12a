/*
 * Shows each frame's instantaneous rate, truncated, so a 0.0167 s frame gives 59FPS.
 */
using UnityEngine;
using UnityEngine.UI;

public class FPScounter : MonoBehaviour
{
    [SerializeField] private Text counter = null;
    float fps;
    void Update()
    {
        fps = 1f / Time.deltaTime;
        counter.text = ((int)fps).ToString() + "FPS";
    }
}
