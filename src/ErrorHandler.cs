/*
 * Routes ServerException reports to one pluggable handler on a scene object that is found lazily.
 * Registering a handler replaces the previous one, and while none is registered ShowError shows
 * nothing.
 */
using UnityEngine;

public class ErrorHandler : MonoBehaviour
{
    private static ErrorHandler _Instance;
    public static ErrorHandler Instance
    {
        get
        {
            // Unity's object truth test treats a destroyed instance as missing, so it is looked up
            // again.
            if (!_Instance) return _Instance = FindObjectOfType<ErrorHandler>();
            else return _Instance;
        }
    }

    public interface IVirtualErrorHandler
    {
        void OnError(ServerException e);
    }

    private IVirtualErrorHandler virtualErrorHandler;

    public void SetVirtualErrorHandler(IVirtualErrorHandler v)
    {
        virtualErrorHandler = v;
    }

    public void ShowError(ServerException e)
    {
        if (virtualErrorHandler != null)
        {
            virtualErrorHandler.OnError(e);
        }
    }
}
