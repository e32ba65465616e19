/*
 * xUnit tests that drive the game through the Play helper: each loads the "GAME" level, runs
 * frames with command strings such as "wait 60" or "W 30", and checks the returned status text or
 * the objects' state. Most tests start from GuardInRoomZero, which uses Place to pin a guard in a
 * lit room with all its waypoints on its own spot, so it neither walks nor turns. The tests then
 * move the player in front of the guard, behind it or beside it, and check whether the guard sees,
 * kills, is taken down, is dragged, is alarmed or patrols. Each test calls Play.Load first, so it
 * starts from a freshly loaded scene rather than from another test's leftovers.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class GuardTests
{
    /// <summary>A GAME level a second in, and its first guard, a wanderer, put in lit room 0 facing
    /// +x: with every waypoint where it stands, it stays there and keeps its facing.</summary>
    static Enemy GuardInRoomZero()
    {
        Play.Load("GAME", 7);
        Play.Run("wait 60");
        // Two units to the -x side of room 0's centre and facing +x, so a player placed further
        // along +x is straight ahead of the guard.
        return Place(Play.All<Enemy>()[0], Play.Centre(0) - new Vector3(2, 0, 0), new Vector3(1, 0, 0));
    }

    /// <summary>
    /// Pins the guard by moving every waypoint onto its position, so its walk has nowhere to take
    /// it, and sets both the room's switch and its LightOn flag for the lit case.
    /// </summary>
    static Enemy Place(Enemy guard, Vector3 position, Vector3 facing)
    {
        Play.Map.Rooms[guard.OwnerRoom].LightSwitch.GetComponent<World_LightSwitch>().State = false;
        Play.Map.Rooms[guard.OwnerRoom].LightOn = true;
        guard.transform.position = position;
        foreach (GameObject waypoint in guard.Waypoints)
        {
            waypoint.transform.position = position;
        }
        guard.transform.rotation = Quaternion.LookRotation(facing);
        return guard;
    }

    /// <summary>
    /// Sight is read from the guard's colour: a blue material counts as the guard seeing something.
    /// </summary>
    static bool Sees(Enemy guard) => guard.GetComponent<Renderer>().material.color.Equals(Color.blue);

    [Fact]
    public void AGuardThatSeesThePlayerKillsAndRThenReloads()
    {
        Enemy guard = GuardInRoomZero();
        Play.Player.position = guard.transform.position + new Vector3(3, 0, 0);
        Play.Run("wait 1");
        Assert.True(Sees(guard));
        // Seen in the first frame, the player is still alive 140 frames later and dead within the
        // next 20, so the kill lands between about 2.3 and 2.7 seconds at 1/60 s a frame.
        Assert.Contains(" dead=no ", Play.Run("wait 140"));
        string status = Play.Run("wait 20");
        Assert.Contains(" picks=- bar=- dead=yes ", status);
        Assert.False(Play.Actions.Alive);
        Play.Run("W 30");
        // Thirty frames of W leave a dead player where it stood, three units ahead of the guard.
        Assert.Equal(guard.transform.position.x + 3, Play.Player.position.x);
        Play.Run("R", "wait 2");
        // The reload destroyed the old guard object, so Unity's object-to-bool test on it gives
        // false.
        Assert.False(guard);
        Assert.Contains(" dead=no ", Play.Run("wait 1"));
    }

    [Fact]
    public void FromBehindAGuardDoesNotSeeAndETakesItDownAndLeftControlDragsTheBody()
    {
        Enemy guard = GuardInRoomZero();
        // 0.8 units along -x puts the player behind a guard that faces +x, so the guard does not
        // see it in 200 frames.
        Play.Player.position = guard.transform.position - new Vector3(0.8f, 0, 0);
        Play.Run("wait 200");
        Assert.True(Play.Actions.Alive);
        Play.Run("E", "wait 1");
        Assert.False(guard.Alive);
        Assert.Equal("DeadEnemy", guard.tag);
        Play.Run("LeftControl");
        Assert.True(Play.Actions.Dragging);
        float x = Play.Player.position.x;
        Play.Run("W 30");
        // Thirty frames is half a second; at 3.5 units a second, halved while dragging, the player
        // covers 3.5 / 2 / 2 = 0.875 units, and the body keeps the player's x.
        Assert.Equal(x + 3.5f / 2 / 2, Play.Player.position.x, 2);
        Assert.Equal(Play.Player.position.x, guard.transform.position.x, 2);
        Play.Run("LeftControl", "W 30");
        Assert.False(Play.Actions.Dragging);
        Assert.Equal(0.6f, guard.transform.position.y, 2);
        // Once released, the body drops to y 0.6 and stays put, while the player goes the full 3.5
        // / 2 = 1.75 units past it.
        Assert.Equal(guard.transform.position.x + 3.5f / 2, Play.Player.position.x, 2);
    }

    [Fact]
    public void AGuardTakenDownBeforeItsDelaysEndDoesNotKillRelightOrOpenADoor()
    {
        Enemy guard = GuardInRoomZero();
        Play.Player.position = guard.transform.position + new Vector3(3, 0, 0);
        Play.Run("wait 1");
        Assert.True(Sees(guard));
        Play.Player.position = guard.transform.position - new Vector3(0.8f, 0, 0);
        Play.Run("E", "wait 200");
        Assert.False(guard.Alive);
        Assert.True(Play.Actions.Alive);

        // At its dark room's switch, taken down from the side.
        guard = GuardInRoomZero();
        World_LightSwitch light = Play.Map.Rooms[guard.OwnerRoom].LightSwitch.GetComponent<World_LightSwitch>();
        Vector3 at = new Vector3(light.transform.position.x, 0.9f, light.transform.position.z);
        Vector3 inward = (Play.Centre(light.OwnerRoom) - at).normalized;
        Place(guard, at + inward * 0.5f, inward);
        light.State = true;
        // (inward.z, 0, -inward.x) is inward turned a quarter turn about y, so the player stands
        // 0.85 units to the side of a guard placed half a unit in from the switch and facing the
        // room.
        Play.Player.position = guard.transform.position + new Vector3(inward.z, 0, -inward.x) * 0.85f;
        Play.Run("wait 1", "E", "wait 60");
        Assert.False(guard.Alive);
        Assert.True(light.State);

        // Facing a closed door on its shuttle, taken down from behind.
        Play.Load("GAME", 3);
        Play.Run("wait 2");
        foreach (World_LightSwitch lightSwitch in Play.All<World_LightSwitch>())
        {
            lightSwitch.State = false;
        }
        Enemy shuttler = Play.All<Enemy>().Single(e => e.EnemyType == 2);
        World_Door door = Play.All<World_Door>().First(d => !d.State && d.OwnerRoom == shuttler.OwnerRoom);
        Vector3 away = Play.Centre(door.OwnerRoom) - door.transform.position;
        // Snaps the door-to-centre vector to its larger axis; for example (3, 0, -1) becomes (1,
        // 0, 0).
        away = System.Math.Abs(away.x) > System.Math.Abs(away.z) ? new Vector3(System.Math.Sign(away.x), 0, 0) : new Vector3(0, 0, System.Math.Sign(away.z));
        shuttler.transform.position = new Vector3(door.transform.position.x, 0.9f, door.transform.position.z) + away * 0.7f;
        shuttler.transform.rotation = Quaternion.LookRotation(away * -1);
        // The shuttler faces the door, so a player 0.8 units further from the door along away
        // stands behind it.
        Play.Player.position = shuttler.transform.position + away * 0.8f;
        Play.Run("wait 1", "E", "wait 120");
        Assert.False(shuttler.Alive);
        Assert.False(door.State);
    }

    [Fact]
    public void AWallBetweenBlocksSightAndADarkHomeRoomShortensIt()
    {
        Enemy guard = GuardInRoomZero();
        // For a SizeX of 10 this gives centre x + 4, on room 0's +x side; with the guard 2 units
        // short of it and the player 4 past the guard, the wall lies between them.
        float wall = Play.Centre(0).x + Play.Map.Rooms[0].SizeX - Play.Map.Rooms[0].SizeX / 2 - 1;
        Place(guard, new Vector3(wall - 2, 0.9f, Play.Centre(0).z), new Vector3(1, 0, 0));
        Play.Player.position = guard.transform.position + new Vector3(4, 0, 0);
        Play.Run("wait 1");
        Assert.False(Sees(guard));

        Place(guard, guard.transform.position, new Vector3(-1, 0, 0));
        Play.Map.Rooms[guard.OwnerRoom].LightSwitch.GetComponent<World_LightSwitch>().State = true;
        Play.Map.Rooms[guard.OwnerRoom].LightOn = false;
        // With the home room dark, a player 3 units ahead is not seen, but one 0.9 units ahead is.
        Play.Player.position = guard.transform.position - new Vector3(3, 0, 0);
        Play.Run("wait 1");
        Assert.False(Sees(guard));
        Play.Player.position = guard.transform.position - new Vector3(0.9f, 0, 0);
        Play.Run("wait 1");
        Assert.True(Sees(guard));
    }

    [Fact]
    public void AGuardThatSeesABodyIsAlarmedFasterAndPatrols()
    {
        Enemy guard = GuardInRoomZero();
        // The level's last guard, marked dead, is used as a body two units in front of the pinned
        // guard.
        Enemy body = Play.All<Enemy>().Last();
        body.Alive = false;
        body.transform.position = guard.transform.position + new Vector3(2, 0, 0);
        Play.Run("wait 3");
        Assert.True(guard.Alarmed);
        Assert.Equal(2.55f, guard.Speed);
        Assert.Equal(2, guard.EnemyType);
    }

    [Fact]
    public void WanderersWalkFromWaypointToWaypointAndShuttlersOpenTheDoorsOnTheWay()
    {
        Play.Load("GAME", 7);
        Play.Run("wait 2");
        Enemy wanderer = Play.All<Enemy>()[0];
        System.Collections.Generic.HashSet<int> visited = new System.Collections.Generic.HashSet<int>();
        // The loop stops after at most 2400 frames (40 s at 1/60 s each), and a waypoint counts
        // only when the wanderer stands exactly on it.
        for (int frame = 0; frame < 2400 && visited.Count < 2; frame++)
        {
            Play.Run("wait 1");
            if (wanderer.transform.position == wanderer.Waypoints[wanderer.CurrentWaypoint].transform.position)
            {
                visited.Add(wanderer.CurrentWaypoint);
            }
        }
        Assert.Equal(2, visited.Count);

        Play.Load("GAME", 3);
        Play.Run("wait 2");
        Enemy shuttler = Play.All<Enemy>().Single(e => e.EnemyType == 2);
        // Doors closed at the start in the shuttler's room or the room before it; all of them must
        // be open by the end.
        World_Door[] doors = Play.All<World_Door>().Where(d => !d.State && (d.OwnerRoom == shuttler.OwnerRoom || d.OwnerRoom == shuttler.OwnerRoom - 1)).ToArray();
        bool[] reached = new bool[2];
        for (int frame = 0; frame < 2400 && !(reached[0] && reached[1]); frame++)
        {
            Play.Run("wait 1");
            for (int room = 0; room < 2; room++)
            {
                // The |= keeps a room marked once the shuttler has stood exactly on its position,
                // even after it moves on.
                reached[room] |= shuttler.transform.position == shuttler.roomPos[room];
            }
        }
        Assert.Equal(new[] { true, true }, reached);
        Assert.NotEmpty(doors);
        Assert.All(doors, d => Assert.True(d.State));
        Assert.Equal("", Play.Errors);
    }
}
