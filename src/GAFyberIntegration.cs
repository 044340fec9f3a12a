/*
 * ListenForImpressions takes a string callback and returns at once without invoking it.
 */
using System;

public class GAFyberIntegration
{
    public static void ListenForImpressions(Action<string> callback)
    {
    }
}
