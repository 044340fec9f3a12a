/*
 * Leaderboard response holding the listed records, the player's own record and the remaining
 * seconds.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class LeaderboardData
{
    public List<LeaderboardItemData> userBucketRecords;
    public List<LeaderboardItemData> ownerBucketRecords;
    public int endTime;
}
