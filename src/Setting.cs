/*
 * Settings panel with sound and language switches whose states persist in PlayerPrefs as 1 (on,
 * the default) or 0. Saved values are loaded into the SwitchToggles on the first Start and on each
 * later enable. Apply writes the toggles back, sets the audio volume and then returns to the first
 * menu.
 */
using System.Collections;
using UnityEngine.UI;
using UnityEngine;
using Unity.VisualScripting;

public class Setting : MonoBehaviour
{
    [Header("Sound")]
    [SerializeField] private Toggle SoundSelector;

    [Header("Language")]
    [SerializeField] private Toggle LanguageSelector;

    bool isFirstTime = true;
    public static string sound_Key = "SoundSetting";
    public static string language_Key = "LanguageSetting";
    /// <summary>
    /// Two frames are awaited so that SwitchToggle.Start, which waits one frame, has stored the
    /// handle's resting position before init uses it.
    /// </summary>
    private IEnumerator Start()
    {
        yield return new WaitForNextFrameUnit();
        yield return new WaitForNextFrameUnit();
        SoundSelector.GetComponent<SwitchToggle>().init(PlayerPrefs.GetInt(sound_Key, 1) == 1 ? true : false);
        LanguageSelector.GetComponent<SwitchToggle>().init(PlayerPrefs.GetInt(language_Key, 1) == 1 ? true : false);
        isFirstTime = false;
    }

    private void OnEnable()
    {
       // The first enable is skipped because Start does the initial load after its delay.
       if(!isFirstTime) { 
            SoundSelector.GetComponent<SwitchToggle>().init(PlayerPrefs.GetInt(sound_Key, 1) == 1 ? true : false);
            LanguageSelector.GetComponent<SwitchToggle>().init(PlayerPrefs.GetInt(language_Key, 1) == 1 ? true : false);
        }
    }

    public void Apply()
    {
        Sound();
        Language();
        Back();
    }

    private void Sound()
    {
        AudioListener.volume = SoundSelector.isOn ? 1 : 0;
        PlayerPrefs.SetInt(sound_Key, SoundSelector.isOn ? 1 : 0);
    }

    private void Language()
    {
        PlayerPrefs.SetInt(language_Key, LanguageSelector.isOn ? 1 : 0);
    }


    public void Back()
    {
        GetComponent<PanelScript>().SetActive(false);
        MainMenuManager.Instance.firstMenu.SetActive(true);
    }
}
