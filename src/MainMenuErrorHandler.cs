/*
 * Turns ServerExceptions into main-menu UI. It registers itself with ErrorHandler in Start, and
 * each code then picks a panel. Connection, profile and wallet errors open the restart panel with
 * the exception message, and its Restart button reloads everything through GameRestarter. Most
 * other request errors open the error panel with their message. Matchmaking failures show a fixed
 * text instead. The remaining codes and any unlisted value are ignored.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

public class MainMenuErrorHandler : MonoBehaviour, ErrorHandler.IVirtualErrorHandler
{

    [SerializeField] private PanelScript restartPanel;
    [SerializeField] private TextMeshProUGUI RestartPanelText;
    [Header("Error panel")]
    [SerializeField] private PanelScript errorPanel;
    [SerializeField] private TextMeshProUGUI errorText;

    private void Start()
    {
        // Must run before any error is raised in this scene, or ErrorHandler has no menu handler
        // to call.
        ErrorHandler.Instance.SetVirtualErrorHandler(this);
    }

    /// <summary>
    /// Routing depends only on e.errorCode. For example, a GetWalletError carrying its message
    /// fills RestartPanelText and shows restartPanel, while a BuyError shows errorPanel with its
    /// own message.
    /// </summary>
    public  void OnError(ServerException e)
    {
        switch (e.errorCode)
        {
            // These cases deliberately do nothing; OtherError, LoginError, cancel, send and leave
            // errors produce no panel here.
            case ServerException.ErrorCode.OtherError:
                break;
            case ServerException.ErrorCode.ConnectionError:
                RestartPanelText.text = e.Message;
                restartPanel.SetActive(true);
                break;
            case ServerException.ErrorCode.LoginError:
                break;
            case ServerException.ErrorCode.GetProfileError:
                RestartPanelText.text = e.Message;
                restartPanel.SetActive(true);
                break;
            case ServerException.ErrorCode.GetWalletError:
                RestartPanelText.text = e.Message;
                restartPanel.SetActive(true);

                break;
            case ServerException.ErrorCode.GetInventoryError:
                errorPanel.SetActive(true);
                errorText.text = e.Message;

                break;
            case ServerException.ErrorCode.GetShopItemsError:
                errorPanel.SetActive(true);
                errorText.text = e.Message;

                break;
            case ServerException.ErrorCode.MakeOrJoinMatchError:
                errorPanel.SetActive(true);
                // Unlike the other error-panel cases, the exception message is replaced by a fixed
                // text.
                errorText.text = "مشکلی پیش آمده";

                break;
            case ServerException.ErrorCode.CancleMatchError:
                break;
            case ServerException.ErrorCode.SendMatchDataError:
                break;
            case ServerException.ErrorCode.SendMathcMessageError:
                break;
            case ServerException.ErrorCode.LeaveMatchError:
                break;
            case ServerException.ErrorCode.GetLeaderbord:
                errorPanel.SetActive(true);
                errorText.text = e.Message;
                break;
            case ServerException.ErrorCode.UpdateDisplayNameError:
                errorPanel.SetActive(true);
                errorText.text = e.Message;
                break;
            case ServerException.ErrorCode.BuyError:
                errorPanel.SetActive(true);
                errorText.text = e.Message;
                break;
            case ServerException.ErrorCode.EquipError:
                errorPanel.SetActive(true);
                errorText.text = e.Message;
                break;
            case ServerException.ErrorCode.GetNews:
                errorPanel.SetActive(true);
                errorText.text = e.Message;
                break;
            case ServerException.ErrorCode.JoinRoom:
                errorPanel.SetActive(true);
                errorText.text = e.Message;
                break;
            case ServerException.ErrorCode.CreateRoom:
                errorPanel.SetActive(true);
                errorText.text = e.Message;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Linked to the restart panel: destroys ServerObjects and reloads scene 0 to start the
    /// connection from scratch.
    /// </summary>
    public void Restart()
    {
        GameRestarter.RestartComplatly();
    }
}
