/*
 * Starts the match music and keeps the sound button icon in step with the global AudioListener
 * volume, which ManageSound toggles.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameSceneUi : MonoBehaviour
{
    public static GameSceneUi _instance;

    public static GameSceneUi instance
    {
        get
        {
            if (!_instance)
                return _instance = FindObjectOfType<GameSceneUi>();

            return _instance;
        }
    }

    public PanelScript ClosePopup;

    [SerializeField] Image soundBtnIcon;
    [SerializeField] Sprite soundOff;
    [SerializeField] Sprite soundOn;

    private void Start()
    {
        BackgroundMusic.instance.Play(-1);
        soundBtnIcon.sprite = AudioListener.volume == 0 ? soundOff : soundOn;
    }

    public void ManageSound()
    {
        // Any non-zero volume becomes 0, and 0 becomes 1.
        AudioListener.volume = AudioListener.volume == 0 ? 1 : 0;
        soundBtnIcon.sprite = AudioListener.volume == 0 ? soundOff : soundOn;
    }
}
