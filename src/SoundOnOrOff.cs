/*
 * Switches global audio between muted and full volume on each click and swaps the button sprite to
 * match; the PlayerPrefs sound setting is left unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

public class SoundOnOrOff : MonoBehaviour
{
    [SerializeField] private Sprite enable;
    [SerializeField] private Sprite disable;
    [SerializeField] private Image soundBtn;

    public void onClick()
    {
        if (AudioListener.volume == 0)
        {
            AudioListener.volume = 1;
            soundBtn.sprite = enable;
        }
        else
        {
            AudioListener.volume = 0;
            soundBtn.sprite = disable;
        }
    }
}
