/*
 * Becomes the active error handler in Start, replacing any earlier one. Errors show their message
 * on a panel, and retry hides the panel and calls LoginWithUdid again.
 */
using Nakama.Helpers;
using TMPro;
using UnityEngine;

public class LoadingMenuErrorHandler : MonoBehaviour, ErrorHandler.IVirtualErrorHandler
{
    [SerializeField] private PanelScript errorPanel = null;
    [SerializeField] private TextMeshProUGUI errorText = null;

    private void Start()
    {
        ErrorHandler.Instance.SetVirtualErrorHandler(this);
    }

    public void OnError(ServerException e)
    {
        errorText.text = e.Message;
        errorPanel.SetActive(true);
    }

    public void RetryConnecting()
    {
        errorPanel.SetActive(false);
        NakamaManager.Instance.LoginWithUdid();
    }
}
