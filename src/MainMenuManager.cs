/*
 * Chooses the first screen on main-menu start and shows the player's name, balance and profile
 * skins. A newPlayer flag that is missing or 1 loads the game scene instead. An offline state
 * shows the offline menu, and otherwise the online menu is filled and the daily reward is
 * requested.
 */
using UnityEngine;

using UnityEngine.UI;
using UnityEngine.SceneManagement;
using RTLTMPro;

public class MainMenuManager : MonoBehaviour
{
    #region SingleTone
    public static MainMenuManager _Instance;


    public static MainMenuManager Instance
    {
        get
        {
            if (!_Instance)
                return _Instance = FindObjectOfType<MainMenuManager>();

            return _Instance;
        }
    }

    #endregion

    #region Initial Settings

    void Start()
    {
        // The default of 1 means a player with no saved flag counts as new.
        if (PlayerPrefs.GetInt("newPlayer", 1) == 1)
        {
            SceneManager.LoadScene("GameScene");
        }
        else if (MultiplayerManager.Instance.state == MultiplayerManager.State.MainMenuOfline)
        {
            offlineMenu.SetActive(true);
        }
        else
        {
            firstMenu.SetActive(true);
            UpdatePlayer();
        }

        BackgroundMusic.instance.Play(0);
    }

    #endregion

    #region Balance


    #endregion

    #region Player Data
    public RTLTextMeshPro displayName;
    public Image profilePicture_ring;
    public Image profilePicture_middle;

    public Balance balance;

    /// <summary>
    /// Each call also requests the daily reward again.
    /// </summary>
    public async void UpdatePlayer()
    {
        var balanceUpdate = balance.UpdateBalance();
        displayName.text = MultiplayerManager.Instance.playerData.displayName ;
        profilePicture_ring.sprite = MultiplayerManager.Instance.skins.GetRing(MultiplayerManager.Instance.playerData.active_RingId);
        profilePicture_middle.sprite = MultiplayerManager.Instance.skins.GetMiddle(MultiplayerManager.Instance.playerData.active_MiddleId);
        // The reward is asked for once the wallet is read, so the shown balance never counts it twice.
        await balanceUpdate;
        GetDailyReward();
    }

    /// <summary>
    /// The popup shows only on success with a non-zero amount. The balance update waits until the
    /// popup's button runs the callback, adding the received coins to the stored coin count.
    /// </summary>
    public async void GetDailyReward()
    {
        ServerResult<MultiplayerManager.Reward> result = await MultiplayerManager.Instance.ReciveDailyReward();
        if (result.success && result.data.coinsReceived != 0)
            CustomPopUpManager.Instance.ShowPopUp("جایزه روزانه", $"{result.data.coinsReceived} سکه دریافت شد", "", "ای جان", () =>
            {
                balance.UpdateBalance(MultiplayerManager.Instance.playerData.coin + result.data.coinsReceived);
            });
    }
    #endregion

    #region Menus UI
    public PanelScript firstMenu;
    public PanelScript offlineMenu;
    public PanelScript onlineMenu;
    public PanelScript shop;
    public PanelScript profile;
    public PanelScript leaderboard;
    public PanelScript newsAndMassages;
    public PanelScript playWithFriends;
    public PanelScript setting;
    #endregion
}
