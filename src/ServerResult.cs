/// <summary>
/// A generic server reply envelope: a success flag, a message and a typed data payload.
/// </summary>
public class ServerResult<T>
{
    public bool success;
    public string message;
    public T data;
}
