/*
 * Shows a loading panel and hides the online menu while MultiplayerManager is looking for a game,
 * and reverses both when the state leaves lookingForGame. It subscribes in Start and unsubscribes
 * in OnDisable, so MultiplayerManager.Instance must be set before this Start runs.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using Button = UnityEngine.UI.Button;
using Random = UnityEngine.Random;

public class FindingMatchPanel : MonoBehaviour
{
    [SerializeField] private PanelScript loadingPanel;

    private void Start()
    {
        MultiplayerManager.Instance.OnChecngeState += OnChangeState;

    }

    void OnChangeState(MultiplayerManager.State previos, MultiplayerManager.State newsState)
    {
        print("OnChangeStateColled");
        if (newsState == MultiplayerManager.State.lookingForGame)
        {
            loadingPanel.SetActive(true);
            MainMenuManager.Instance.onlineMenu.SetActive(false);
        }
        else
        {
            // Only leaving lookingForGame restores the menu; other changes, such as Playing to
            // mainMenuOnline, leave both panels as they are.
            if (previos == MultiplayerManager.State.lookingForGame)
            {
                loadingPanel.SetActive(false);
                MainMenuManager.Instance.onlineMenu.SetActive(true);
            }
        }
    }
    private void OnDisable()
    {
        MultiplayerManager.Instance.OnChecngeState -= OnChangeState;
    }
}
