/*
 * Debug login panel that logs in through NakamaManager with the typed custom id, and can wipe
 * every saved PlayerPrefs key.
 */
using Nakama.Helpers;
using TMPro;
using UnityEngine;

public class CustomConnect : MonoBehaviour
{
    [SerializeField] private TMP_InputField field = null;

    public void Connect()
    {
        NakamaManager.Instance.LoginWithCoustomUdId(field.text);
    }

    public void ClearPlayerPrefs()
    {
        PlayerPrefs.DeleteAll();
    }
}
