/*
 * Picks a robot player's next move after a fixed delay and hands it back through a callback.
 * AICalculate waits aiAnswerDelay seconds in a coroutine. It then answers a rolling state with a
 * roll request, and a selecting state with the movable piece that MoveScore rates highest.
 * MoveScore asks the shared LudoServer where the piece would land and who occupies that spot. It
 * adds points for distance travelled, for landing on another player, for entering the home stretch
 * and for reaching home.
 */
using System;
using System.Collections;
using UnityEngine;

public class AIplayer : MonoBehaviour
{
    [SerializeField] public float aiAnswerDelay = 0.7f;
    public void AICalculate(MatchData data, int playerIndex, Action<MoveMessage> resultAction)
    {
        StartCoroutine(AITimer(aiAnswerDelay, () =>
        {
            switch (data.match_state)
            {
                case MatchData.MatchState.rolling:

                    // A roll is requested by asking for the next dice index with no piece
                    // selected, the same message form RequestRoll builds.
                    resultAction(new MoveMessage()
                    {
                        diceIndex = data.diceIndex + 1,
                        playerIndex = playerIndex,
                        selectedIndex = -1
                    });
                    break;
                case MatchData.MatchState.selecting:
                    // Every score is zero or more, so any movable piece beats the starting -1. The
                    // strict comparison keeps the lowest index on ties, and -1 is sent if no piece
                    // can move.
                    int bestScore = -1;
                    int diceValue = data.dice[data.diceIndex];
                    int bestPieceIndex = -1;
                    for (int i = 0; i < 4; i++)
                    {
                        if (LudoClient.instance.server.AbleToMove(diceValue, playerIndex, i))
                        {
                            int score = MoveScore(data, playerIndex, i, diceValue);
                            if (score > bestScore)
                            {
                                bestScore = score;
                                bestPieceIndex = i;
                            }
                        }
                    }
                    resultAction(new MoveMessage()
                    {
                        diceIndex = data.diceIndex,
                        playerIndex = playerIndex,
                        selectedIndex = bestPieceIndex
                    });
                    break;

            }
        }));
    }
    public IEnumerator AITimer(float delay, Action onComplated)
    {
        yield return new WaitForSeconds(delay);
        onComplated();
    }

    public int MoveScore(MatchData data, int playerIndex, int selectedIndex, int dice)
    {
        int score = 0;
        int correntPose = data.match_players[playerIndex].pieces[selectedIndex];
        int home = playerIndex * LudoServer.RoadLength;

        // Distance from the player's start square on a 40-step loop. With home 10, a piece at 35
        // gives 25 and one at 5 gives 5 + 30 = 35. A piece exactly on home gives 0.
        int getLocalPos()
        {
            int localPos = 0;

            if (correntPose > home)
            {
                localPos += correntPose - home;
            }
            else if (correntPose < home)
            {
                localPos += correntPose + (40 - home);
            }
            return localPos;
        }
        int pose = LudoClient.instance.server.NextPos(correntPose, dice, home);


        // Positions above 40 lie past the loop, so distance only counts while the piece is still
        // on it.
        if (correntPose <= 40)
        {
            score += getLocalPos();//score value based to how far the piece is
        }

        LudoClient.instance.server.OccupiedWith(pose, out int occupied, out int pieceIndex);

        if (occupied >= 0 && occupied != playerIndex)
        {
            score += 35;//cause the current player is a winner by this move
        }

        if (pose > 40)
        {
            score += 10; // if go to home is a nice move . it will secure the piece
        }

        if (pose == home)
        {
            score += 45;//HOOOOORA! this player will be winner
        }
        return score;
    }

}
