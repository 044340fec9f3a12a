/*
 * ListenForImpressions accepts a string callback and returns at once without invoking it.
 */
using System;

public class GAMaxIntegration
{
    public static void ListenForImpressions(Action<string> callback)
    {
    }
}
