/*
 * Holds the static MatchConfig that OfflineMatch fills in and LudoServer reads. The asset type
 * itself carries no data.
 */
using System;
using UnityEngine;

[CreateAssetMenu(menuName = "SO/MatchMaker")]
public class MatchMaker : ScriptableObject
{
    public static MatchConfig config = new MatchConfig();
}

[Serializable]
public class MatchLenght
{
    public string playerCount;
    public MatchData.PlayerType[] matchLenght;
}

public class MatchConfig
{
    public bool onlineGame = false;
    public MultiplayerManager.MatchType onlineMatchType;
    public int winReward;
    public MatchData.PlayerType[] playerType = new MatchData.PlayerType[4];
}
