/*
 * Offline setup screen with one Option row per seat, where toggle 0 means empty, 1 human and 2
 * robot. MatchMake writes the choices into MatchMaker.config and loads GameScene when the lineup
 * is valid, and otherwise shows a popup.
 */
using Nakama;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class OfflineMatch : MonoBehaviour
{
    [SerializeField] private Option[] options = null;
    [SerializeField] private Button backBtn = null;
    [SerializeField] private Button exitBtn = null;

    private void OnEnable()
    {
        for (int i = 0; i < options.Length; i++)
        {
            for (int j = 0; j < options[i].toggles.Length; j++)
            {
                // Default lineup: seats 0 and 1 are human, and seats 2 and up are empty.
                if ((j == 0 && i >= 2) || (j == 1 && i < 2))
                {
                    options[i].toggles[j].isOn = true;
                }
                else
                {
                    options[i].toggles[j].isOn = false;
                }
            }
        }
    }

    private void Start()
    {
        // From the offline main menu, the exit button restarts the game completely; otherwise the
        // back button is shown.
        if (MultiplayerManager.Instance.state == MultiplayerManager.State.MainMenuOfline)
        {
            exitBtn.gameObject.SetActive(true);
            exitBtn.onClick.AddListener(() =>
            {
                GameRestarter.RestartComplatly();
            });
        }
        else
        {
            backBtn.gameObject.SetActive(true);
        }
    }

    public void MatchMake()
    {
        int human = 0;
        int robot = 0;
        for (int i = 0; i < options.Length; i++)
        {
            // A row with no toggle on returns -1 and leaves that seat's previous config value in
            // place.
            switch (options[i].GetChoosenToggle())
            {
                case 0:
                    MatchMaker.config.playerType[i] = MatchData.PlayerType.empty_user;
                    break;
                case 1:
                    MatchMaker.config.playerType[i] = MatchData.PlayerType.active;
                    human++;
                    break;
                case 2:
                    MatchMaker.config.playerType[i] = MatchData.PlayerType.robot;
                    robot++;
                    break;
            }
        }
        MatchMaker.config.onlineGame = false;
        // Needs at least one human and rejects a lone human with no robots; for example, one human
        // plus one robot is valid, and so are two humans.
        if (robot >= 0 && human >= 1)
        {
            if (robot != 0 || human != 1)
            {
                SceneManager.LoadScene("GameScene");
                return;
            }
        }
        CustomPopUpManager.Instance.ShowPopUp("نامعتبر", "تنظیمات انتخابی شما نامعتبر است.", "", "باشه", null, null);
    }
}

[System.Serializable]
public class Option
{
    public Toggle[] toggles = null;

    /// <summary>
    /// Index of the first toggle that is on, or -1 if none is.
    /// </summary>
    public int GetChoosenToggle()
    {
        for (int i = 0; i < toggles.Length; i++)
        {
            if (toggles[i].isOn)
            {
                return i;
            }
        }
        return -1;
    }
}
