/*
 * Switches NakamaManager to a preset connection by list index and shows its name; the index must
 * be within the list.
 */
using Nakama.Helpers;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SelectCustomServerConnection : MonoBehaviour
{
    [SerializeField]  private List<NakamaConnectionData> connections = new List<NakamaConnectionData>();
    [SerializeField]  private Text nameText = null;
    public void ApplyNewConnection(int connectionIndex)
    {
        NakamaManager.Instance.connectionData = connections[connectionIndex];
        nameText.text = connections[connectionIndex].name;
    }
}
