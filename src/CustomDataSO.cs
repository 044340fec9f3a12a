/*
 * Asset wrapping one MatchData snapshot, applied as a custom game state.
 */
using Nakama.Helpers;
using UnityEngine;

[CreateAssetMenu(fileName = "custom match data", menuName = "SO/custom match data", order = 0)]
public class CustomDataSO : ScriptableObject
{
    public MatchData data; 
}
