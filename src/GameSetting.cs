using UnityEngine;
public class GameSetting : MonoBehaviour
{
   private void Start()
   {
      AudioListener.volume = PlayerPrefs.GetInt("SoundSetting", 1);
   }
}
