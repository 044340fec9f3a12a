/*
 * Crossfades background music: Start records each source's starting volume, and Play fades the
 * playing track to zero while fading the requested one up to its recorded volume over
 * playingDuration. The static instance stays null until Start has run.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;


public class BackgroundMusic : MonoBehaviour
{
    [SerializeField]
    private List<AudioSource> audios = new List<AudioSource>();
    [SerializeField]
    private float playingDuration = 2;

    /// <summary>
    /// Starting volume of each source, in the same order as audios, used as the fade-in target.
    /// </summary>
    private List<float> audioVolume = new List<float>();

    //----------------------------------//

    private int currentAudioIndex = -1;

    public static BackgroundMusic instance;

    //----------------------------------//

    private void Start()
    {
        instance = this;
        for (int i = 0; i < audios.Count; i++)
        {
            audioVolume.Add(audios[i].volume);
        }
    }

    //------------------------------//

    public void Play(int index)
    {
        print("audio index" + index);
        if (index != currentAudioIndex)
        {
            if (currentAudioIndex >= 0 && currentAudioIndex < audios.Count)
            {
                audios[currentAudioIndex].DOFade(0, playingDuration);
            }

            // An out-of-range index such as -1 only fades out the current track, and that index is
            // still stored as current.
            if (index >= 0 && index < audios.Count)
            {
                audios[index].DOFade(audioVolume[index], playingDuration);
                audios[index].Play();
            }
            currentAudioIndex = index;
        }
    }
}
