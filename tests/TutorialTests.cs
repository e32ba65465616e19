/*
 * Plays TUTORIAL_1 with fixed key and frame sequences. It reads the per-room Messages from the
 * TutorialLevelGuide on the GameMap object and matches their parts against the bar="…" field of
 * the printed status.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class TutorialTests
{
    /// <summary>
    /// Every part of the message must appear quoted after bar= somewhere in the output; a message
    /// with no parts passes.
    /// </summary>
    static void Shows(Message message, string output) =>
        Assert.All(message.Messages, part => Assert.Contains($"bar=\"{part}\"", output));

    [Fact]
    public void TheTutorialIsPlayedRoomByRoomToTheMenu()
    {
        Play.Load("TUTORIAL_1", 1);
        Message[] messages = Play.Get<TutorialLevelGuide>("GameMap").Messages;
        Shows(messages[0], Play.Run("wait 5", "E", "E", "wait 2"));
        Assert.True(Play.Actions.CanControl);

        // bar=- is the status when no message is showing.
        Assert.Contains(" picks=0 bar=- ", Play.Run("S 17", "D 60", "E", "wait 110"));
        Shows(messages[1], Play.Run("D 30", "E", "E", "wait 2"));
        Shows(messages[2], Play.Run("D 120", "W 120", "A 5", "W 60", "E", "E", "wait 2"));
        Play.Run("D 9", "E", "wait 1");
        Assert.False(Play.Map.Rooms[2].LightOn);

        // Past room 2's guard while it relights, then room 3's guard taken down from behind.
        Shows(messages[3], Play.Run("W 5", "D 60", "W 115", "D 60", "E", "E", "wait 1"));
        Play.Run("D 16", "W 36", "E", "wait 2");
        // Single also requires room 3 to own exactly one guard.
        Assert.False(Play.All<Enemy>().Single(e => e.OwnerRoom == 3).Alive);

        Shows(messages[4], Play.Run("D 210"));
        Play.Run("E", "wait 140");
        // The fade has reached full black, but the menu loads only after a further wait.
        Assert.True(Play.Get<UnityEngine.UI.Image>("Fade").color.a >= 1);
        Assert.Equal("TUTORIAL_1", EngineHost.SceneName);
        Play.Run("wait 60");
        Assert.Equal("MENU", EngineHost.SceneName);
    }

    [Fact]
    public void ARoomWithNoMessageLeavesControlAlone()
    {
        Play.Load("TUTORIAL_1", 1);
        // With Display off, the first room shows no bar and never takes control away, so W moves
        // the player at once.
        Play.Get<TutorialLevelGuide>("GameMap").Messages[0].Display = false;
        Assert.Contains(" bar=- ", Play.Run("wait 5"));
        Assert.True(Play.Actions.CanControl);
        float x = Play.Player.position.x;
        Play.Run("W 10");
        Assert.True(Play.Player.position.x > x);
    }

    [Fact]
    public void ALastPartWithALevelToLoadFadesAndLoadsThatScene()
    {
        Play.Load("TUTORIAL_1", 1);
        Message first = Play.Get<TutorialLevelGuide>("GameMap").Messages[0];
        first.LevelToLoad = "MOVEMENT";
        Play.Run("wait 5", "E", "E", "wait 170");
        Assert.Equal("TUTORIAL_1", EngineHost.SceneName);
        Assert.False(Play.Actions.CanControl);
        Play.Run("wait 20");
        Assert.Equal("MOVEMENT", EngineHost.SceneName);
    }
}
