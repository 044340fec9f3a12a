/*
 * Fills the end-of-match screen. In a local game, or when another player won, it shows the lose
 * panel with the winner's colour name. When this client's index won, it shows the win panel with
 * the configured reward.
 */
using TMPro;
using UnityEngine.SceneManagement;
using RTLTMPro;
using UnityEngine;

public class GameOver : MonoBehaviour
{
    public static GameOver _Instance;

    public static GameOver instance
    {
        get
        {
            if (!_Instance)
                return _Instance = FindObjectOfType<GameOver>();

            return _Instance;
        }
    }

    [SerializeField] RTLTextMeshPro Winner;
    [SerializeField] Colors Colors;


    [SerializeField] GameObject WinPanel;
    [SerializeField] GameObject LosePanel;

    [SerializeField] RTLTextMeshPro reward;


    public void init(int winnerIndex)
    {

        // Checked first, so a local game never shows the win panel.
        if (LudoClient.instance.isLocalGame)
        {
            LosePanel.SetActive(true);
            Winner.text = MakeWinnerText(winnerIndex); 
            return;
        }

        if (winnerIndex == LudoClient.instance.server.myIndex)
        {
            WinPanel.SetActive(true);
            reward.text = MatchMaker.config.winReward.ToString();
        }
        else
        {
            LosePanel.SetActive(true);
            Winner.text = MakeWinnerText(winnerIndex); 
        }
    }

    /// <summary>
    /// Wraps the colour name for indexes 0 to 3 in a rich-text colour tag using the hex code from
    /// Colors, then adds the win phrase. Any other index gets only the win phrase.
    /// </summary>
    private string MakeWinnerText(int winner)
    {
        string hexacode = Colors.GetNormalColorAsHexaDecimal(winner);

        string text = "";

        switch (winner)
        {
            case 0:
                text += $"<color=#{hexacode}> سبز </color>";
                break;
            case 1:
                text += $"<color=#{hexacode}> بنفش </color>";
                break;
            case 2:
                text += $"<color=#{hexacode}> آبی </color>";
                break;
            case 3:
                text += $"<color=#{hexacode}> قرمز </color>";
                break;

        }
        
        text += "برنده شد";

        return text;
    }
}
