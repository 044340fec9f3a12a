/// <summary>
/// Reply body of get_last_match; matchId is handed to RejoinToMatch.
/// </summary>
public class LastMatch
{
    public string matchId;
}
