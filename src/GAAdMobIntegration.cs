/*
 * Declares a class with no members or behaviour.
 */
using UnityEngine;
using Newtonsoft.Json;

public class GAAdMobIntegration
{
}
