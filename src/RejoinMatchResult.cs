/// <summary>
/// A data holder for a rejoin reply: the active match string plus a signal result that carries a
/// rejoin flag and the match board state.
/// </summary>
public class RejoinMatchResult
{
    public string ActiveMatch;
    public Data SignalResult;
    
    public class Data
    {
        public bool rejoin;
        public MatchState state;
        
        public class MatchState
        {
            public MatchData board;
        }
    }
}
