/*
 * Static ListenForImpressions takes a string callback and returns without ever invoking it.
 */
using System;
using Newtonsoft.Json;

public class GAMopubIntegration
{
    public static void ListenForImpressions(Action<string> callback)
    {
    }
}
