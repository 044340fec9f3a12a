/*
 * ListenForImpressions receives a string callback and returns at once, never calling it.
 */
using System;

public class GATopOnIntegration
{
    public static void ListenForImpressions(Action<string> callback)
    {
    }
}
