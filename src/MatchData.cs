/*
 * Serializable match state with value equality, used by the rules code, the server messages and
 * presets. It always has four seats, each holding four piece positions, skins, identity and type.
 * The match itself tracks the dice, the chosen die, the turn, the state and the winner.
 */
using System;
using System.Collections.Generic;
using System.Linq;

[Serializable]
public class MatchData
{

    public enum PlayerType
    {
        active, offline, robot, empty_user
    }

    [Serializable]
    public class Player
    {
        /// <summary>
        /// Piece squares: 0 before entering, 1 to 40 on the track, and above 40 in a finish lane.
        /// </summary>
        public int[] pieces = new int[4];
        public int pieceSkin_ring;
        public int pieceSkin_middle;
        public int diceSkin;
        public string player_name;
        public string player_id = "";
        public PlayerType type = PlayerType.empty_user;
        public int health = 3;
        /// <summary>
        /// Compares every field, with pieces compared element by element.
        /// </summary>
        public bool Equals(Player other)
        {
            if (other == null)
            {
                return false;
            }
            if (!this.pieces.SequenceEqual(other.pieces))
            {
                return false;
            }
            if (this.pieceSkin_ring != other.pieceSkin_ring ||
            this.pieceSkin_middle != other.pieceSkin_middle ||
            this.diceSkin != other.diceSkin ||
            this.player_name != other.player_name ||
            this.player_id != other.player_id ||
            this.type != other.type ||
            this.health != other.health)
            {
                return false;
            }
            return true;
        }
    }
    public enum MatchState
    {
        rolling, selecting
    }

    public Player[] match_players = new Player[] { new Player(), new Player(), new Player(), new Player() };
    /// <summary>
    /// A value of -1 means no die has been chosen yet this turn.
    /// </summary>
    public int diceIndex = -1;
    public List<int> dice = new List<int>();
    /// <summary>
    /// Stays -1 until some seat has all its pieces in its finish lane.
    /// </summary>
    public int winnerIndex = -1;
    public long turnTime = 10;
    public MatchState match_state;
    public int turn;
    public int turnCounter;
    /// <summary>
    /// Checks reference identity first, then nulls with ReferenceEquals so the overload never
    /// recurses, then compares fields.
    /// </summary>
    public static bool operator ==(MatchData obj1, MatchData obj2)
    {
        if (ReferenceEquals(obj1, obj2))
        {
            return true;
        }
        if (ReferenceEquals(obj1, null) || ReferenceEquals(obj2, null))
        {
            return false;
        }
        return obj1.Equals(obj2);
    }
    public static bool operator !=(MatchData obj1, MatchData obj2)
    {
        return !(obj1 == obj2);
    }
    public bool Equals(MatchData other)
    {
        // This uses the overloaded operator, which returns false for a null right side before it
        // would call Equals again.
        if (other == null)
        {
            return false;
        }
        if (this.match_state != other.match_state)
        {
            return false;
        }
        // Assumes other has at least as many players as this instance.
        for (int i = 0; i < match_players.Length; i++)
        {
            if (!match_players[i].Equals(other.match_players[i]))
            {
                return false;
            }
        }
        if (this.diceIndex != other.diceIndex ||
        this.turn != other.turn ||
        this.turnCounter != other.turnCounter ||
        this.winnerIndex != other.winnerIndex ||
        this.turnTime != other.turnTime)
        {
            return false;
        }
        if (!this.dice.SequenceEqual(other.dice))
        {
            return false;
        }
        return true;
    }
}
