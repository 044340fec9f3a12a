/*
 * Handlers for UI buttons. Most of them swap panels held by MainMenuManager.Instance. An "open"
 * handler shows one panel and, in most cases, hides firstMenu. OpenMainMenu reverses that by
 * hiding all of the sub-panels. Other handlers forward to the match client, the game scene UI, the
 * chat box, popups, scene loading, quitting or opening a URL.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class BtnFunction : MonoBehaviour
{
    public void OpenShop()
    {
        MainMenuManager.Instance.firstMenu.SetActive(false);
        MainMenuManager.Instance.shop.SetActive(true);
    }

    public void OpenSetting()
    {
        // Settings is shown on top of firstMenu, which stays active, unlike the other open
        // handlers.
        MainMenuManager.Instance.setting.SetActive(true);
    }

    public void OpenOfflineMenu()
    {
        MainMenuManager.Instance.firstMenu.SetActive(false);
        MainMenuManager.Instance.offlineMenu.SetActive(true);
    }

    public void OpenOnlineMenu()
    {
        MainMenuManager.Instance.firstMenu.SetActive(false);
        MainMenuManager.Instance.onlineMenu.SetActive(true);
    }

    public void OpenProfile()
    {
        MainMenuManager.Instance.profile.SetActive(true);
        MainMenuManager.Instance.firstMenu.SetActive(false);
    }

    public void OpenLeaderboard()
    {
        MainMenuManager.Instance.leaderboard.SetActive(true);
        MainMenuManager.Instance.firstMenu.SetActive(false);
    }

    /// <summary>
    /// Hides each sub-panel that the open handlers can show, whichever one is active. It then shows
    /// firstMenu and asks MainMenuManager to refresh the player display.
    /// </summary>
    public void OpenMainMenu()
    {
        MainMenuManager.Instance.onlineMenu.SetActive(false);
        MainMenuManager.Instance.offlineMenu.SetActive(false);
        MainMenuManager.Instance.shop.SetActive(false);
        MainMenuManager.Instance.profile.SetActive(false);
        MainMenuManager.Instance.leaderboard.SetActive(false);
        MainMenuManager.Instance.newsAndMassages.SetActive(false);
        MainMenuManager.Instance.playWithFriends.SetActive(false);

        MainMenuManager.Instance.firstMenu.SetActive(true);
        MainMenuManager.Instance.UpdatePlayer();
    }

    public void OpenPlayWithFriends()
    {
        MainMenuManager.Instance.playWithFriends.SetActive(true);

        MainMenuManager.Instance.firstMenu.SetActive(false);
    }

    public void CloseMatch()
    {
        LudoClient.instance.CloseMatch();
    }

    public void ShowCloseMatchPopup()
    {
        GameSceneUi.instance.ClosePopup.SetActive(true);
    }

    public void CloseGame()
    {
        Application.Quit();
    }

    public void ShowChatBox()
    {
        Chatbox.ShowChatBoxPanel();
    }

    public void MuteSound()
    {
        GameSceneUi.instance.ManageSound();
    }

    public void continueAsOffline()
    {
        // The state is set before the scene load, so it is already in place when scene 1 starts
        // loading.
        MultiplayerManager.Instance.state = MultiplayerManager.State.MainMenuOfline;
        SceneManager.LoadScene(1);
    }
    
    public void LoadMainMenuScene()
    {
        // Build index 1 is the same scene that continueAsOffline loads, without changing the
        // multiplayer state.
        SceneManager.LoadScene(1);
    }

    public void UnderDevelopeWarning()
    {
        // Shows a popup with one button label and null callbacks, so the button only dismisses it.
        CustomPopUpManager.Instance.ShowPopUp("به زودی", "در دست توسعه!!!!", "", "باشه", null, null);
    }

    public void OpenNews()
    {
        MainMenuManager.Instance.newsAndMassages.SetActive(true);

        MainMenuManager.Instance.firstMenu.SetActive(false);
    }

    public void OpenUrl(string url)
    {
        // Passes the string unchanged to Application.OpenURL.
        Application.OpenURL(url);
    }
    
    
}
