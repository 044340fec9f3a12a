/*
 * Unity component whose Start hook runs once and does nothing.
 */
using UnityEngine;

public class AppMetricaInitializer : MonoBehaviour
{
    private void Start()
    {
    }
}
