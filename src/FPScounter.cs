using UnityEngine;
using UnityEngine.UI;

public class FPScounter : MonoBehaviour
{
    [SerializeField] private Text counter = null;
    float fps;
    void Update()
    {
        fps = Time.frameCount / Time.time;
        counter.text = ((int)fps).ToString() + "FPS";
    }
}
