/*
 * Plays button click sounds through one shared component. The first ButtonSound with at least one
 * audio source claims the static instance, and may be detached from its parent to survive scene
 * loads. Every ButtonSound on a Button registers Play, and components without the role forward the
 * index to the shared one.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ButtonSound : MonoBehaviour
{
    public static ButtonSound instance;
    [Header("If the component has audio,\n the audio become main audio for buttons sound")]
    [SerializeField] List<AudioSource> audioSources = new List<AudioSource>();
    [SerializeField] bool dontDestroyOnLoad;

    [SerializeField] int index;

    private void Start()
    {
        if (audioSources.Count !=0 && instance == null)
        {
            instance = this;
            if (dontDestroyOnLoad)
            {
                transform.parent = null;
                DontDestroyOnLoad(gameObject);
            }
        }
        if (GetComponent<Button>())
        {
            GetComponent<Button>().onClick.AddListener(Play);
        }
    }
    public void Play()
    {
        Play(index);
    }
    public void Play(int index)
    {
        if (instance == this)
        {
            audioSources[index].Play();
        }
        else
        {
            instance.Play(index);
        }
    }

}
