/*
 * One serialized leaderboard entry, including the player's piece skin ids.
 */
using System;

[Serializable]
public class LeaderboardItemData
{
    public string userId;
    public string displayName;
    public int rank;
    public int score;
    public int pieceMiddleSkin;
    public int pieceRingSkin;
}
