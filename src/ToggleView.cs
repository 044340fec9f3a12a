/*
 * Shows the Active or NotActive sprite on Image according to a boolean.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToggleView : MonoBehaviour
{
    [SerializeField] private Image Image;
    [SerializeField] private Sprite Active;
    [SerializeField] private Sprite NotActive;

   public void Set(bool isOn)
    {
        Image.sprite = isOn ? Active : NotActive;
    }
}
