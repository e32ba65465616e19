/*
 * Checks player movement, the following camera and the camera modes in GAME seed 3 and in the
 * MOVEMENT scene. A command such as "W 30" holds a key for that many frames, so expected distances
 * are speed times frames over 60, read back from the Player transform, its Graphic and
 * Camera.main.
 */
using UnityEngine;
using Xunit;

public class PlayerTests
{
    [Fact]
    public void WasdWalksAtRunSpeedTurnsTheGraphicAndTheCameraFollows()
    {
        Play.Load("GAME", 3);
        Play.Run("wait 60");
        Vector3 start = Play.Player.position;
        Play.Run("W 30");
        // 3.5 * 30 / 60 = 1.75, so x must grow by 1.75 to two decimals while z stays put; W walks
        // along +x.
        Assert.Equal(start.x + 3.5f * 30 / 60, Play.Player.position.x, 2);
        Assert.Equal(start.z, Play.Player.position.z);
        Assert.Equal(270f, Play.Find("Graphic").transform.rotation.eulerAngles.y, 0);
        Play.Run("A 20");
        Assert.Equal(start.z + 3.5f * 20 / 60, Play.Player.position.z, 2);
        Play.Run("wait 200");
        Assert.InRange(Camera.main.transform.position.x - Play.Player.position.x, -0.1f, 0.1f);
        Assert.Equal(6, Camera.main.transform.position.y, 1);
    }

    [Fact]
    public void OnlyTheFirstOfWsadMovesAndAWallStopsThePlayer()
    {
        Play.Load("GAME", 3);
        Play.Run("wait 60");
        Vector3 start = Play.Player.position;
        // With D and W held together only W, first in W-S-A-D order, moves the player: x grows as
        // with W alone and z is untouched.
        Play.Run("D+W 10");
        Assert.True(Play.Player.position.x > start.x);
        Assert.Equal(start.z, Play.Player.position.z);

        // Room 0's far wall along -x: the player stops at its face, half its width away.
        Room room = Play.Map.Rooms[0];
        float wall = Play.Centre(0).x - room.SizeX / 2;
        Play.Run("S 600");
        // S walks along -x long enough to reach the wall. The player must rest between wall + 0.8
        // and one frame's step (3.5 / 60, about 0.058) beyond that.
        Assert.InRange(Play.Player.position.x, wall + 0.5f + 0.3f, wall + 0.5f + 0.3f + 3.5f / 60);
    }

    [Fact]
    public void QLiftsTheCameraOverTheLevelAndQAgainBringsItBack()
    {
        Play.Load("GAME", 3);
        Play.Run("wait 60", "Q", "wait 30");
        Assert.Equal(40, Camera.main.transform.position.y);
        Assert.Equal(40, Camera.main.orthographicSize);
        Assert.False(Play.Actions.CanControl);
        Assert.Equal(81, Program.View().Split('\n').Length);
        Play.Run("Q", "wait 30");
        Assert.Equal(6, Camera.main.transform.position.y, 2);
        Assert.True(Play.Actions.CanControl);
    }

    [Fact]
    public void LeftShiftPansTheCameraNotThePlayerAndEscapeGoesToTheMenu()
    {
        Play.Load("GAME", 3);
        Play.Run("wait 60");
        Vector3 player = Play.Player.position, camera = Camera.main.transform.position;
        Play.Run("LeftShift+W 30");
        Assert.True(Camera.main.transform.position.x > camera.x + 2);
        // The camera pans more than 2 units while the player moves no more than about one frame's
        // step.
        Assert.InRange(Play.Player.position.x - player.x, 0, 3.5f / 60 + 0.01f);
        Assert.True(Play.Actions.CanControl);
        Play.Run("Escape");
        Assert.Equal("MENU", EngineHost.SceneName);
    }

    [Fact]
    public void LookAroundIsNotEnteredWhileHiding()
    {
        WorldTests.BesideAHideSpot();
        Play.Run("E", "LeftShift 5");
        Assert.True(Play.Actions.Hiding);
        Assert.False(Play.Actions.CameraLookAround);
    }

    [Fact]
    public void MovementSceneSpeedFollowsTheModeAndEscapeQuits()
    {
        Play.Load("MOVEMENT");
        float x = 0;
        // Each pair is a toggle command and the speed it should leave; "wait 0" toggles nothing,
        // so it checks the default of 2. Holding W for 60 frames moves x by exactly that speed,
        // and x is carried over so each step checks only its own distance.
        foreach ((string toggle, float speed) in new[] { ("wait 0", 2f), ("E", 3.5f), ("E", 2f), ("Q", 1f), ("E", 3.5f), ("Q", 1f) })
        {
            Play.Run(toggle, "W 60");
            Assert.Equal(x + speed, Play.Player.position.x, 2);
            x = Play.Player.position.x;
        }
        Assert.Equal(90f, Play.Find("Graphic").transform.rotation.eulerAngles.y, 1);
        Assert.Equal("quit\n", Play.Run("Escape"));
    }
}
