/*
 * Drives the game through the Game helpers to check the offline menu. Entering it sets the manager
 * state and hides the first menu, and its Exit goes back to scene 0 with one ServerObjects. A
 * popup rejects seat setups until there is one human and at least one robot.
 */
using UnityEngine;
using Xunit;

public class OfflineMenuTests
{
    [Fact]
    public void ContinueOfflineOpensTheOfflineMenuWhoseExitRestarts()
    {
        Game.OfflineMenu();
        Game.Until(() => Game.Shows("Canvas/OfflineMenu"));
        Assert.Equal(MultiplayerManager.State.MainMenuOfline, MultiplayerManager.Instance.state);
        Assert.False(Game.Shows("Canvas/FirstMenu"));
        Assert.False(Game.Shows("Canvas/OfflineMenu/Back"));
        Game.Do("click Canvas/OfflineMenu/Exit");
        Game.Until(() => Game.Scene == 0 && Game.Shows("Canvas/ErrorPanel"));
        // Going back to scene 0 must not create a second ServerObjects, so exactly one may exist.
        Assert.Single(Object.FindObjectsOfType<ServerObjects>());
    }

    [Fact]
    public void OfflineSeatsNeedAHumanAndAnOpponent()
    {
        Game.OfflineMenu();
        Game.Seats("heee");
        Game.Until(() => Game.Shows(Game.Popup));
        Assert.Equal("نامعتبر", Game.Text(Game.Popup + "/Title"));
        Game.Do($"click {Game.Popup}/Submit");
        Game.Seats("eere");
        Game.Until(() => Game.Shows(Game.Popup));
        Game.Do($"click {Game.Popup}/Submit");
        // The asserted config shows that in "hrer" the letters h, r and e give active, robot and
        // empty_user seats, so a human plus robots passes and loads scene 2.
        Game.Seats("hrer");
        Game.Until(() => Game.Scene == 2);
        Assert.Equal(new[] { MatchData.PlayerType.active, MatchData.PlayerType.robot, MatchData.PlayerType.empty_user, MatchData.PlayerType.robot }, MatchMaker.config.playerType);
    }
}
