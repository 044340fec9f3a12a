/*
 * ListenForImpressions takes a string callback and returns immediately, never calling it.
 */
using System;
using Newtonsoft.Json;

public class GAIronSourceIntegration
{
    public static void ListenForImpressions(Action<string> callback)
    {
    }
}
