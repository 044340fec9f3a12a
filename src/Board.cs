/*
 * Mirrors server match data on the board. InitPieces spawns four pieces per occupied seat, keeping
 * null for empty seats, and ApplyPos compares each piece's old and new position, where 0 is the
 * start holder, 1 to 40 are road[pos-1] and above 40 is the seat's finish lane, then teleports,
 * spawns or animates it. Animated moves share one DOTween sequence whose completion calls the
 * caller's callback. Square occupancy lives in each square's Steps component and is updated on
 * every enter and leave.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using LanlaVex;
using Nakama;

public class Board : MonoBehaviour
{

    [System.Serializable]
    public class TransformList
    {
        public Transform[] list;
    }

    /// <summary>
    /// One seat's four pieces, indexed by piece number as in match data; players holds one per
    /// seat, or null for an empty or removed seat.
    /// </summary>
    public class PlayerList
    {
        public List<Piece> list = new List<Piece>();
    }

    //-----------------------//

    List<PlayerList> players = new List<PlayerList>();

    //---------------------------------//

    public TransformList[] pieceHolder;

    /// <summary>
    /// Forty shared track squares in play order; Move wraps past the last one back to road[0].
    /// </summary>
    public Transform[] road;

    public TransformList[] finish;

    public static Board _instance;

    //---------------------------------------//

    [SerializeField]
    private float moveSpeed;

    [SerializeField]
    private float maxDistanceToSelectPiece;

    [SerializeField]
    private Piece piece;

    [SerializeField]
    private Transform killEffect;

    [SerializeField]
    private GameObject[] PlayerTurnEfect;

    /// <summary>
    /// Seat last highlighted, -1 at start; pieces are only restyled when a different seat arrives.
    /// </summary>
    private int currentTurn = -1;

    [SerializeField]
    private GameObject[] boards;

    //---------------------------------------//

    public static Board instance
    {
        get { 
            if(!_instance)
            return _instance=FindObjectOfType<Board>();
            return _instance;
        }

    }

    //--------------------------------------//

    public void InitPieces(MatchData data)
    {
        for (int i = 0; i < data.match_players.Length; i++)
        {
            if (data.match_players[i].type == MatchData.PlayerType.empty_user)
            {
                players.Add(null);
            }
            else
            {
                players.Add(new PlayerList());
                GameObject gameObject = new GameObject("piece " + i);
                for (int j = 0; j < 4; j++)
                {
                    var currentPiece = Instantiate(piece, gameObject.transform);
                    players[i].list.Add(currentPiece);

                    players[i].list[j].Init(i,j, data.match_players[i].pieceSkin_ring, data.match_players[i].pieceSkin_middle);
                }
            }
        }
        // Passing the same data as old and new leaves every position unchanged, so only pieces at
        // 0 are placed, on their holders; pieces at other positions stay where they were spawned.
        ApplyPos(data, data, () => { }, false);
    }

    public void initBoard(int index) { 
        boards[index].SetActive(true);
    }

    /// <summary>
    /// Frees the squares the pieces occupy before destroying them, then nulls the seat so
    /// ShowCurrentTurn and later removals skip it.
    /// </summary>
    public void RemoveNonActivePlayer(int playerIndex)
    {
        if (players[playerIndex] == null)
            return;

        foreach(var piece in players[playerIndex].list)
        {
            if(piece.location!=null)
            piece.location.GetComponent<Steps>().StepOutSide();
            Destroy(piece.gameObject);
        }

        players[playerIndex] = null;
    }

    public void ApplyPos(MatchData lastData, MatchData newData, Action onComplated, bool forced = false)
    {
        var seq = DOTween.Sequence();
        // Holds one knock-back tween; each capture found replaces it, and it is appended after all
        // moves so it plays last.
        Tween tween = null;
        

        // Teleports without animation while keeping occupancy right: it leaves the old square's
        // Steps and enters the new one under the seat index.
        void forceMove(Piece target, Transform[] road, int destination, int targetIndex)
        {
            target.position = road[destination].position;
            if (target.location != null)
                target.location.GetComponent<Steps>().StepOutSide();
            target.location = road[destination];
            target.location.GetComponent<Steps>().StepInside(targetIndex);
        }

        for (int i = 0; i < newData.match_players.Length; i++)
        {
            if (newData.match_players[i].type!=MatchData.PlayerType.empty_user)
            {
                
                for(int j=0; j < 4; j++)
                {

                    int lastPos = lastData.match_players[i].pieces[j];
                    int newPos = newData.match_players[i].pieces[j];
                    Piece currentPiece = players[i].list[j];

                    // Returning to 0 from elsewhere is a capture; a piece already at 0 just snaps
                    // to its holder.
                    if (newPos == 0)
                    {
                        if (lastPos == 0)
                            currentPiece.position = pieceHolder[i].list[j].position;
                            else
                            {
                                tween = Kill(currentPiece, pieceHolder[i].list[j].position);
                                // The captured piece gives up its square, unless another piece already
                                // holds it, such as a capturer placed there earlier in this apply.
                                if (currentPiece.location != null && !players.Any(p => p != null && p.list.Any(o => o != currentPiece && o.location == currentPiece.location)))
                                    currentPiece.location.GetComponent<Steps>().StepOutSide();
                                currentPiece.location = null;
                            }
                    }
                    else if (newPos != lastPos)
                    {
                        if(newPos<=40)
                        {
                            // Leaving the holder plays its own double-duration tween at once,
                            // outside the sequence, so it does not wait for other moves.
                            if (lastPos == 0)
                            {
                                currentPiece.transform.DOMove(this.road[newPos - 1].position, moveSpeed * 2).OnPlay(() => {
                                    BoardSoundEffectManager.PlayeEffect("spown");

                                }).OnComplete(() =>
                                {
                                     currentPiece.PlaySpownEffect();
                                   
                                });
                                currentPiece.location = this.road[newPos - 1];
                                currentPiece.location.GetComponent<Steps>().StepInside(i);
                            }
                            else if (forced)
                                forceMove(currentPiece, this.road, newPos - 1, i);
                            else
                            {
                                // A backward or over-six change is only animated when it is a wrap
                                // past square 40 of at most six squares; e.g. 38 to 2 gives
                                // 40-38+2 = 4 and animates via road[38], road[39], road[0],
                                // road[1], while 10 to 30 gives 60 and teleports.
                                if (newPos < lastPos || Math.Abs(newPos - lastPos) > 6)
                                {
                                    if (40 - lastPos + newPos > 6)
                                    {
                                        forceMove(currentPiece, this.road, newPos - 1, i);
                                        continue;
                                    }
                                        
                                }
                                seq.Append(Move(currentPiece, this.road, lastPos, newPos));
                            }
                        }
                        else if(newPos > 40)
                        {
                            // Road index where this seat turns into its lane: 40 for seat 0,
                            // otherwise the seat's home square.
                            int lastIndex = i == 0 ? 40 : i * LudoServer.RoadLength;
                            // For a piece still on the road this is the road steps to the turn-in
                            // plus the lane steps; e.g. seat 1 moving from 8 to 42 gives
                            // 10+42-8-40 = 4, which is animated, while more than six teleports.
                            // For a piece already in the lane it is the lane steps alone.
                            if (Math.Abs((lastPos > 40 ? 40 : lastIndex) + newPos - lastPos - 40) > 6)
                            {
                                newPos = (newPos - 41) % 4;
                                forceMove(currentPiece, finish[i].list, newPos, i);
                            }
                            else
                            {
                                newPos = (newPos - 41) % 4;
                                if (forced)
                                {
                                    forceMove(currentPiece, this.finish[i].list, newPos, i);
                                    continue;
                                }
                                    
                                if (lastPos > 40)
                                {
                                    lastPos = (lastPos - 41) % 4;
                                    if (newPos < lastPos)
                                    {
                                        forceMove(currentPiece, finish[i].list, newPos, i);
                                    }
                                    else
                                    {
                                        seq.Append(Move(currentPiece, this.finish[i].list, lastPos, newPos+1));
                                    }
                                }
                                else
                                {
                                    // Walks to the turn-in square, then into the lane; for seat 1
                                    // from 8 to 42 with free squares this is road[8], road[9],
                                    // finish[0], finish[1].
                                    var tempSeq = DOTween.Sequence();
                                    tempSeq.Append(Move(currentPiece, this.road, lastPos, lastIndex));
                                    tempSeq.Append(Move(currentPiece, this.finish[i].list, 0, newPos + 1));
                                    seq.Append(tempSeq);
                                }
                            }
                        }
                    }
                }
            }
        }

        if (tween != null)
            seq.Append(tween);

        seq.OnComplete(() =>
        {
            onComplated();
        });

        seq.Play();
    }

    /// <summary>
    /// Tweens square by square from index start to just before end, landing on roads[end-1], with
    /// start wrapping by the array length. Occupied squares other than the landing one are passed
    /// without a tween. piece.location changes while the sequence is built, but Steps occupancy
    /// changes only in playback callbacks, so occupancy checks see the board as it was before any
    /// queued move; i caps the tweens at 41.
    /// </summary>
    private Sequence Move(Piece piece, Transform[] roads ,int start , int end)
    {
        var seq= DOTween.Sequence();
        int i = 0;
        while (start != end && i <= 40)
        {
            start %= roads.Length;
            Steps lastStep,newStep;
            if (piece.location == null)
                lastStep = new Steps();
            else
                lastStep = piece.location.GetComponent<Steps>();
            newStep = roads[start].GetComponent<Steps>();

            if (newStep.IsAnyOneInside() && start != end -1)
            {
                start++;
            }
            else
            {
                seq.Append(piece.transform.DOMove(roads[start].position, moveSpeed));
                // lastStep and newStep are per-iteration locals, so each callback updates its own
                // pair of squares.
                seq.AppendCallback(()=>
                {
                    newStep.StepInside(piece.playerIndex);
                    lastStep.StepOutSide();
                    piece.effects.moveStepSound.Play();

                });
                piece.location = roads[start];
                start++;
                i++;
            }
        }
        return seq;
    }

    /// <summary>
    /// Half-second slide to the holder; the kill effect and camera shake start when the tween
    /// starts, which inside the sequence is after the preceding moves.
    /// </summary>
    private Tween Kill(Piece piece, Vector2 place)
    {
        return piece.transform.DOMove(place, 0.5f).OnPlay(()=> {
            piece.effects.PlayKillEffect(place);
            Camera.main.DOShakePosition(0.3f, 0.5f, 5); });
    }

    /// <summary>
    /// Turn -1 hides every marker and returns, leaving currentTurn as it was. Otherwise, when the
    /// seat changes, other seats are dimmed and the turn seat is brightened, with its lane lit from
    /// the last square to the first: after 0.2 s each square gets colour and effect, which starts
    /// fading over 0.5 s a tenth of a second later.
    /// </summary>
    public void ShowCurrentTurn(int turn)
    {

        if (turn == -1)
        {
            foreach(var t in PlayerTurnEfect)
            {
                t.SetActive(false);
            }
              
            return;
        }

        for (int i = 0; i < players.Count; i++)
        {
            if (players[i] != null && currentTurn!=turn)
            {
                if (i != turn)
                {
                    PlayerStats.Instance.ActivePlayer(i, false);
                    foreach (var piece in players[i].list)
                    {
                        piece.DeActivrPiece();
                    }
                    for (int j= finish[i].list.Length - 1; j >= 0; j--)
                    {
                        finish[i].list[j].GetComponent<Steps>().DeActiveColor();
                    }
                }
                else
                {
                    PlayerStats.Instance.ActivePlayer(i, true);
                    foreach (var piece in players[i].list)
                    {
                        piece.ActivePiece();
                    }

                    var roadEffect = DOTween.Sequence();
                    roadEffect.AppendInterval(0.2f);
                    for (int j = finish[i].list.Length - 1; j >= 0; j--)
                    {
                        // Declared inside the loop so each callback captures its own square.
                        var finishRoard = finish[i].list[j].GetComponent<Steps>();
                        roadEffect.AppendCallback(()=> {
                            finishRoard.ActiveColor(turn);
                            finishRoard.ActiveEffect(turn);
                        });
                        roadEffect.AppendInterval(0.1f);
                        roadEffect.AppendCallback(() => {
                            finishRoard.DeActiveEffect(0.5f);
                        });
                    }
                    roadEffect.Play();

                }
            }
        }
        currentTurn = turn;
        // Markers and the turn sound appear only on the local player's turn, even when the seat
        // repeats; otherwise the markers keep their state.
        if (LudoClient.instance.IsMyTurn())
        {
            for(int i = 0; i < PlayerTurnEfect.Length; i++)
            {
                if(i==turn)
                PlayerTurnEfect[i].SetActive(true);
                else
                    PlayerTurnEfect[i].SetActive(false);
            }
            BoardSoundEffectManager.PlayeEffect("turn");
        }

    }

    /// <summary>
    /// Returns the closest piece strictly nearer than maxDistanceToSelectPiece, or -1; e.g. with
    /// radius 1 and distances 0.8, 0.5, 1.2, 0.5 it returns 1, since a tie keeps the earlier piece.
    /// </summary>
    public int GetNearestPieceIndex(int playerIndex, Vector2 fingerPos)
    {
        int index = -1;
        float currentDistance = maxDistanceToSelectPiece;
        for (int i = 0; i < players[playerIndex].list.Count; i++)
        {
            var distance = Vector2.Distance(players[playerIndex].list[i].position, fingerPos);
            if (distance < currentDistance)
            {
                currentDistance = distance;
                index = i;
            }
        }
        return index;
    }

    /// <summary>
    /// Converts the pointer's screen position to world space through the main camera, dropping z,
    /// and leaves the choice of piece to LudoClient.
    /// </summary>
    public void selectPiece()
    {
        var fingerPos = (Vector2)Camera.main.ScreenToWorldPoint(Input.mousePosition);
        LudoClient.instance.SelectPiece(fingerPos);
    }

    /// <summary>
    /// Marks the pieces the server says can move with this roll; the others keep their state, and
    /// UnSetForSelectable clears all four.
    /// </summary>
    public void SetForSelectable(int dice, int playerIndex)
    {
        for (int pieceIndex = 0; pieceIndex < 4; pieceIndex++)
        {
            if (LudoClient.instance.server.AbleToMove(dice, playerIndex, pieceIndex))
            {
                players[playerIndex].list[pieceIndex].Selectable();
            }
        }
    }

    public void UnSetForSelectable(int playerIndex)
    {
        for (int pieceIndex = 0; pieceIndex < 4; pieceIndex++)
        {
            players[playerIndex].list[pieceIndex].DeSelectable();
        }
    }
}
