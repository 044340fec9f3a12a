/*
 * An exception that carries an ErrorCode next to its message, so handlers can choose a reaction by
 * code and show the text. The message defaults to "error".
 */
using System;
using UnityEngine;

public class ServerException:Exception

{
    public ServerException(ErrorCode errorCode, string message="error") : base(message)
    {
        this.errorCode = errorCode;
    }
    /// <summary>
    /// Codes without a case in MainMenuErrorHandler's switch are ignored there.
    /// </summary>
    public enum ErrorCode
    {
        OtherError,
        ConnectionError,
        LoginError,
        GetProfileError,
        GetWalletError,
        GetInventoryError,
        GetShopItemsError,
        GetNews,
        MakeOrJoinMatchError,
        CancleMatchError,
        SendMatchDataError,
        SendMathcMessageError,
        LeaveMatchError,
        GetLeaderbord,
        UpdateDisplayNameError,
        BuyError,
        EquipError,
        JoinRoom,
        CreateRoom
    }

    public ErrorCode errorCode;

}
