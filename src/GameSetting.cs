/*
 * Applies the saved sound setting at start, using full volume (1) when none is stored.
 */
using UnityEngine;
public class GameSetting : MonoBehaviour
{
   private void Start()
   {
      AudioListener.volume = PlayerPrefs.GetInt(Setting.sound_Key, 1);
   }
}
