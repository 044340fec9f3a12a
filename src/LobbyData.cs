/*
 * Serialized lobby snapshot giving the presence count and the presence names.
 */
using System;

[Serializable]
public class LobbyData
{
    public int presences_count;
    public string[] presences_names;
}
