/*
 * Plays named sound effects: PlayeEffect scans the inspector list and plays every entry whose
 * effectName matches, so duplicate names all play and an unknown name plays nothing. Instance is
 * set in Awake and must exist before any call.
 */
using System.Collections.Generic;
using UnityEngine;


[System.Serializable]
public class SoundEffect
{
    public AudioSource source;

    public List<AudioClip> clips;

    public string effectName;

    public void Play()
    {
        // With no clips the source replays the clip it already holds; otherwise a random clip is
        // picked on each call.
        if (clips.Count == 0)
        {
            source.Play();
            return;
        }
        source.clip = clips[Random.Range(0, clips.Count)];

        source.Play();
    }
}

public class BoardSoundEffectManager : MonoBehaviour
{
    [SerializeField]
    private List<SoundEffect> effects = new List<SoundEffect>();

    //--------------------------------------//

    public static BoardSoundEffectManager Instance;
    private void Awake()
    {
        Instance = this;
    }

    //-------------------------------------//

    public static void PlayeEffect(string name)
    {
        for (int i = 0; i < Instance.effects.Count; i++)
        {
            if (Instance.effects[i].effectName == name)
            {
                Instance.effects[i].Play();
            }
        }
    }
}
