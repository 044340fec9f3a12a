/*
 * Unity component whose static ListenForImpressions returns at once without invoking its callback.
 */
using UnityEngine;
using System;
using Newtonsoft.Json;

public class GAHyperBidIntegration : MonoBehaviour
{
    public static void ListenForImpressions(Action<string> callback)
    {
    }
}
