/*
 * Stores itself in the static instance on Start and marks its GameObject to survive scene loads.
 */
using LanlaVex;
using RTLTMPro;
using UnityEngine;
using UnityEngine.UI;

public class ServerObjects : MonoBehaviour
{
    public static ServerObjects instance;
    
    private void Start()
    {
        instance = this;
        DontDestroyOnLoad(gameObject);
    }
}
