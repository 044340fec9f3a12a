/*
 * ListenForImpressions takes a two-string callback and returns at once without calling it.
 */
using System;

public class GAAequusIntegration
{
    public static void ListenForImpressions(Action<string, string> callback)
    {
    }
}
