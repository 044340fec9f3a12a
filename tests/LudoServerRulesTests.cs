/*
 * Checks LudoServer's rules with no engine running: NextPos, AbleToMove, turn passing in Calcualte
 * and RollDice, on boards built by Server. The assembly attribute below turns off xUnit's parallel
 * runs for every test in the assembly, so tests sharing Game's static log, environment variables
 * and engine host run one at a time.
 */
using System.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class LudoServerRulesTests
{
    /// <summary>
    /// Seats given pieces become active; others keep what a new LudoServer sets.
    /// </summary>
    static LudoServer Server(int turn, params int[][] pieces)
    {
        var server = new LudoServer();
        for (int i = 0; i < pieces.Length; i++)
        {
            server.data.match_players[i].type = MatchData.PlayerType.active;
            server.data.match_players[i].pieces = pieces[i];
        }
        server.data.turn = turn;
        return server;
    }

    static MoveMessage Move(int player, int piece, int diceIndex = 0)
    {
        return new MoveMessage { playerIndex = player, selectedIndex = piece, diceIndex = diceIndex };
    }

    [Fact]
    public void NextPosLeavesHomeOnlyOnASix()
    {
        var server = Server(1, new int[4], new int[4]);
        // From 0 only a six moves: with 10 as third argument it lands on 11; a five leaves 0.
        Assert.Equal(11, server.NextPos(0, 6, 10));
        Assert.Equal(0, server.NextPos(0, 5, 10));
    }

    [Fact]
    public void NextPosWrapsPastFortyAndEntersOrOvershootsTheHomeLane()
    {
        var server = Server(0, new int[4], new int[4]);
        // 38 + 5 = 43 wraps to 3 with third argument 10; with 0 the piece enters the lane up to
        // 44, and 39 + 6 or 41 + 4, past 44, stays put.
        Assert.Equal(3, server.NextPos(38, 5, 10));
        Assert.Equal(40, server.NextPos(38, 2, 0));
        Assert.Equal(41, server.NextPos(38, 3, 0));
        Assert.Equal(44, server.NextPos(38, 6, 0));
        Assert.Equal(39, server.NextPos(39, 6, 0));
        Assert.Equal(43, server.NextPos(41, 2, 0));
        Assert.Equal(41, server.NextPos(41, 4, 0));
    }

    [Fact]
    public void AbleToMoveRefusesOwnPieceAndOpponentOnItsStartSquare()
    {
        var server = Server(0, new[] { 5, 8, 0, 0 }, new[] { 11, 0, 0, 0 }, new[] { 13, 0, 0, 0 });
        // From 5, a three and a six reach 8, seat 0's own piece, and 11, seat 1's piece; both are
        // refused.
        Assert.False(server.AbleToMove(3, 0, 0));
        Assert.False(server.AbleToMove(6, 0, 0));
        Assert.False(server.AbleToMove(5, 0, 2));
        Assert.True(server.AbleToMove(6, 0, 2));
    }

    [Fact]
    public void CalcualteIgnoresOtherSeatsAndPassesARollThatCannotMove()
    {
        var server = Server(0, new int[4], new int[4]);
        server.data.dice.Add(3);
        // A move from seat 1 on seat 0's turn changes nothing; a three with all pieces home passes
        // the turn and sets diceIndex to -1.
        Assert.Equal(0, server.Calcualte(Move(1, -1)).turn);
        var data = server.Calcualte(Move(0, -1));
        Assert.Equal(1, data.turn);
        Assert.Equal(-1, data.diceIndex);
    }

    [Fact]
    public void TurnSkipsEmptyAndOfflineSeats()
    {
        var server = Server(0, new int[4], new int[4], new int[4], new int[4]);
        server.data.match_players[1].type = MatchData.PlayerType.empty_user;
        server.data.match_players[2].type = MatchData.PlayerType.offline;
        server.data.match_players[3].type = MatchData.PlayerType.robot;
        server.data.dice.Add(2);
        Assert.Equal(3, server.Calcualte(Move(0, -1)).turn);
    }

    [Fact]
    public void RollDiceAddsRollsOnlyAfterALastSix()
    {
        var server = new LudoServer();
        // 2000 rolls: every die is 1 to 6, dice from index 2 up to the one before last are sixes,
        // and below the cap of 3 + RoadLength the last is not a six, so a roll grows only after a
        // six.
        for (int i = 0; i < 2000; i++)
        {
            var dice = server.RollDice(3);
            Assert.True(dice.Count >= 3 && dice.All(d => d >= 1 && d <= 6));
            for (int j = 2; j < dice.Count - 1; j++)
            {
                Assert.Equal(6, dice[j]);
            }
            if (dice.Count < 3 + LudoServer.RoadLength)
            {
                Assert.NotEqual(6, dice[^1]);
            }
        }
    }
}
