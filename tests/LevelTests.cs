/*
 * Checks the generated GAME level. Each test loads a scene with a fixed seed so Random builds the
 * same layout on every run, advances frames with "wait N" commands, then reads the GameMap
 * component, scene objects and printed status. Rooms, ObjectInside and the Centre helper tie room
 * indices to world positions.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests
{
    [Fact]
    public void EverySeedBuildsAChainOfRoomsWithThePlayerInRoomZero()
    {
        // Only the total over twenty seeds must exceed 20, so one level may have no guards.
        int guards = 0;
        for (int seed = 1; seed <= 20; seed++)
        {
            Play.Load("GAME", seed);
            Play.Run("wait 2");
            Assert.True(Play.Map.wasGenerated);
            Assert.InRange(Play.Map.Rooms.Length, 5, 9);
            for (int i = 1; i < Play.Map.Rooms.Length; i++)
            {
                // Each room links back to the one before it (1-based) through slot 0 or 2.
                Assert.Contains(i, new[] { Play.Map.Rooms[i].Neighbours[0], Play.Map.Rooms[i].Neighbours[2] });
            }
            // ObjectInside returns the index of the room whose inner area holds the point, so 0
            // means the player starts in the first room.
            Assert.Equal(0, Play.Map.ObjectInside(Play.Player.position.x, Play.Player.position.z));
            Assert.Equal(Play.Centre(0).x, Camera.main.transform.position.x);
            foreach (string part in new[] { "Wall", "Door", "LightSwitch", "Floor", "Shadow", "Prop" })
            {
                Assert.True(EngineHost.Objects.Any(o => o.name == part), part + " in level " + seed);
            }
            guards += Play.All<Enemy>().Length;
            Assert.Equal("", Play.Errors);
        }
        Assert.True(guards > 20);
        Play.Run("wait 60");
        Assert.Equal(0, Play.Get<UnityEngine.UI.Image>("Fade").color.a, 1);
        Assert.Contains("@", Program.View());
    }

    [Fact]
    public void ROrJoystickButton7LoadsAnotherLevel()
    {
        Play.Load("GAME", 4);
        Play.Run("wait 5");
        foreach (string key in new[] { "R", "JoystickButton7" })
        {
            GameMap before = Play.Map;
            string layout = Layout(before);
            Play.Run(key, "wait 5");
            Assert.Equal("GAME", EngineHost.SceneName);
            // A destroyed Unity object converts to false, so this shows the old map is gone.
            Assert.False(before);
            Assert.True(Play.Map.wasGenerated);
            Assert.NotEqual(layout, Layout(Play.Map));
        }
    }

    [Fact]
    public void TheHudShowsHalfTheRoomsAsLockpicks()
    {
        Play.Load("GAME", 2);
        Play.Run("wait 3");
        // With 7 rooms, 7 / 2 prints picks=3; the surrounding spaces keep picks=30 from matching.
        Assert.Contains($" picks={Play.Map.RoomsCount / 2} ", Play.Run("wait 1"));
        Assert.Equal(Play.Map.Rooms.Length, Play.Map.RoomsCount);

        Play.Load("TUTORIAL_1");
        Assert.Contains(" picks=1 ", Play.Run("wait 3"));
    }

    [Fact]
    public void ObjectInsideCountsOnlyARoomsInnerArea()
    {
        Play.Load("GAME", 6);
        Play.Run("wait 2");
        Room room = Play.Map.Rooms[1];
        Vector3 centre = Play.Centre(1);
        Assert.Equal(1, Play.Map.ObjectInside(centre.x, centre.z));
        // A point one unit in from centre.x + SizeX - SizeX / 2 reads -1, outside every room. A
        // point 1.5 further in reads room 1, so the inner area stops short of that edge.
        float wall = centre.x + room.SizeX - room.SizeX / 2 - 1;
        Assert.Equal(-1, Play.Map.ObjectInside(wall, centre.z));
        Assert.Equal(1, Play.Map.ObjectInside(wall - 1.5f, centre.z));
        Assert.Equal(-1, Play.Map.ObjectInside(0, 0));
    }

    static string Layout(GameMap map) => string.Join(";", map.Rooms.Select(r => $"{r.PosX},{r.PosY},{r.SizeX},{r.SizeY}"));
}
