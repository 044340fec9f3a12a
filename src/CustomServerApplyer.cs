/*
 * Pushes a preset MatchData into the running game, either from its own assigned asset or from one
 * passed in by a caller.
 */
using UnityEngine;

public class CustomServerApplyer : MonoBehaviour
{
    [SerializeField] private CustomDataSO data = null;
    public void Apply()
    {
        Apply(data);
    }

    public static void Apply(CustomDataSO data)
    {
        if (!Application.isPlaying)
        {
            return;
        }
        var json = JsonUtility.ToJson(data.data);
        LudoClient.instance.server.ApplyCustomData(json);
        // ApplyCustomData raises no change notification, so the client is fed the same JSON here.
        LudoClient.instance.ReciveData(json, false);
    }
}
