/*
 * Checks the objects the player uses with E in a generated level: locked doors, light switches,
 * loot, hiding spots and security cameras. The helpers DoorAhead and BesideAHideSpot load GAME
 * seed 3, wait 60 frames, pick an object and set the Player transform straight beside it, so each
 * test starts within reach. Results are read from component fields and the printed status bar.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class WorldTests
{
    /// <summary>A closed door between chained rooms, with the player put just in front of it on its
    /// owner room's side.</summary>
    static World_Door DoorAhead()
    {
        Play.Load("GAME", 3);
        Play.Run("wait 60");
        // Picks a closed door whose owner room is neither the first nor the last and which
        // ObjectInside places in no room's inner area, so it sits in a wall between rooms.
        World_Door door = Play.All<World_Door>().First(d => !d.State && d.OwnerRoom >= 1 && d.OwnerRoom < Play.Map.Rooms.Length - 1 &&
            Play.Map.ObjectInside(d.transform.position.x, d.transform.position.z) == -1);
        // Sets the owner room's switch State to false, the state in which the first door test
        // opens the lock; the second test shows that State true keeps it shut.
        Play.Map.Rooms[door.OwnerRoom].LightSwitch.GetComponent<World_LightSwitch>().State = false;
        Vector3 toRoom = Play.Centre(door.OwnerRoom) - door.transform.position;
        // Steps from the door toward the owner room's centre along the larger axis only. For
        // example, toRoom (3, 0, -1) gives side (1, 0, 0), so the player stands 0.6 units out
        // along +x.
        Vector3 side = System.Math.Abs(toRoom.x) > System.Math.Abs(toRoom.z) ? new Vector3(System.Math.Sign(toRoom.x), 0, 0) : new Vector3(0, 0, System.Math.Sign(toRoom.z));
        Play.Player.position = door.transform.position + side * 0.6f;
        Play.Run("wait 2");
        return door;
    }

    [Fact]
    public void EBesideALockedDoorSpendsAPickShowsTheBarThenOpensIt()
    {
        World_Door door = DoorAhead();
        Player_Data data = Play.Find("Player").GetComponent<Player_Data>();
        int picks = data.CurrentLockPicks;
        string status = Play.Run("E", "wait 30");
        // One pick is spent at the first E, while the door is still shut and its collider still
        // blocks.
        Assert.Equal(picks - 1, data.CurrentLockPicks);
        Assert.Contains(data.Messages_OpeningDoor, m => status.Contains($"bar=\"{m}\""));
        Assert.False(Play.Actions.CanControl);
        Assert.True(door.GetComponent<Collider>().enabled);
        Play.Run("wait 90");
        // After 90 more frames the door is open: State is set, the collider is off and the map's
        // open-door texture is shown.
        Assert.True(door.State);
        Assert.False(door.GetComponent<Collider>().enabled);
        Assert.Same(Play.Map.Texture_DoorOpen, door.GetComponent<Renderer>().material.mainTexture);
        Assert.Contains(" bar=- ", Play.Run("wait 1"));
        Assert.True(Play.Actions.CanControl);
    }

    [Fact]
    public void ALockStaysShutWithNoPicksOrInTheDark()
    {
        World_Door door = DoorAhead();
        Player_Data data = Play.Find("Player").GetComponent<Player_Data>();
        data.CurrentLockPicks = 0;
        Play.Run("E", "wait 120");
        Assert.False(door.State);
        Assert.True(Play.Actions.CanControl);

        data.CurrentLockPicks = 2;
        Play.Map.Rooms[door.OwnerRoom].LightSwitch.GetComponent<World_LightSwitch>().State = true;
        Play.Run("wait 1", "E", "wait 120");
        Assert.False(door.State);
        // With picks left but the switch State true, the door stays shut and no pick is spent.
        Assert.Equal(2, data.CurrentLockPicks);
    }

    [Fact]
    public void ELightSwitchTogglesItsRoomsLightAndShadow()
    {
        Play.Load("GAME", 3);
        Play.Run("wait 60");
        World_LightSwitch light = Play.All<World_LightSwitch>()[0];
        Renderer shadow = Play.Map.Rooms[light.OwnerRoom].Shadow.GetComponent<Renderer>();
        Play.Player.position = light.transform.position + (Play.Centre(light.OwnerRoom) - light.transform.position).normalized * 0.6f;
        bool lit = Play.Map.Rooms[light.OwnerRoom].LightOn;
        Play.Run("E", "wait 1");
        Assert.Equal(!lit, Play.Map.Rooms[light.OwnerRoom].LightOn);
        // Each E flips LightOn, and the shadow renderer is enabled exactly when the light is off.
        Assert.Equal(lit, shadow.enabled);
        Play.Run("E", "wait 1");
        Assert.Equal(lit, Play.Map.Rooms[light.OwnerRoom].LightOn);
        Assert.Equal(!lit, shadow.enabled);
    }

    [Fact]
    public void ELootAddsItsPicksAndShowsTheMatchingMessage()
    {
        Play.Load("GAME", 3);
        Play.Run("wait 60");
        Player_Data data = Play.Find("Player").GetComponent<Player_Data>();
        foreach (World_Lootable loot in Play.All<World_Lootable>())
        {
            int picks = data.CurrentLockPicks;
            // Puts the player 0.8 units along +z from the loot at height 0.9, the same y that
            // Centre gives.
            Play.Player.position = loot.transform.position + new Vector3(0, 0.9f - loot.transform.position.y, 0.8f);
            string status = Play.Run("E");
            int found = data.CurrentLockPicks - picks;
            // Expected messages by picks gained: 0 allows any LootMisc entry after the first, 1
            // the first LootLockPicks entry, 2 any LootLockPicks entry after the first.
            string[] messages = found == 0 ? data.Messages_LootMisc.Skip(1).ToArray() : found == 1 ? new[] { data.Messages_LootLockPicks[0] } : data.Messages_LootLockPicks.Skip(1).ToArray();
            Assert.InRange(found, 0, 2);
            Assert.Contains(messages, m => status.Contains($"bar=\"{m}\""));
            Play.Run("E");
        }
        // Emptied: coming back once the looting is over finds nothing more.
        int looted = data.CurrentLockPicks;
        // A second visit to each emptied container, 30 frames after arriving, adds no picks.
        foreach (World_Lootable loot in Play.All<World_Lootable>())
        {
            Play.Player.position = loot.transform.position + new Vector3(0, 0.9f - loot.transform.position.y, 0.8f);
            Play.Run("wait 30", "E", "E");
        }
        Assert.Equal(looted, data.CurrentLockPicks);
    }

    /// <summary>A GAME level a second in, with the player put beside its first hiding place.</summary>
    internal static World_HideSpot BesideAHideSpot()
    {
        Play.Load("GAME", 3);
        Play.Run("wait 60");
        World_HideSpot spot = Play.All<World_HideSpot>()[0];
        Play.Player.position = spot.transform.position + new Vector3(0.7f, 0.9f - spot.transform.position.y, 0);
        return spot;
    }

    [Fact]
    public void EHidesThePlayerInASpotAndEAgainBringsItBack()
    {
        World_HideSpot spot = BesideAHideSpot();
        Vector3 standing = Play.Player.position;
        Play.Run("E");
        Assert.True(spot.Occupied);
        Assert.False(Play.Find("Player").GetComponent<Collider>().enabled);
        Assert.False(Play.Get<SpriteRenderer>("Graphic").enabled);
        // Hiding moves the player onto the spot's x and the printed view loses its @ mark; leaving
        // restores the exact standing position.
        Assert.Equal(spot.transform.position.x, Play.Player.position.x);
        Assert.DoesNotContain("@", Program.View());
        Play.Run("E");
        Assert.False(spot.Occupied);
        Assert.Equal(standing, Play.Player.position);
        Assert.True(Play.Get<SpriteRenderer>("Graphic").enabled);
    }

    [Fact]
    public void EBesideASpotWithoutControlLeavesThePlayerWhereItIs()
    {
        World_HideSpot spot = BesideAHideSpot();
        Vector3 standing = Play.Player.position;
        // Frames are stepped straight through EngineHost. LeftShift and E pressed in the same
        // frame start look-around, and the E does not hide the player.
        EngineHost.HoldKeys(KeyCode.LeftShift, KeyCode.E);
        EngineHost.Frame();
        EngineHost.HoldKeys(KeyCode.LeftShift);
        EngineHost.Frame();
        Assert.True(Play.Actions.CameraLookAround);
        Assert.False(spot.Occupied);
        Assert.Equal(standing, Play.Player.position);
    }

    [Fact]
    public void ASecurityCameraSweepsAndTurnsBlueOnSeeingThePlayer()
    {
        Play.Load("GAME", 1);
        Play.Run("wait 60");
        // An initial yaw between 50 and 310 keeps the ±45 sweep inside 0 to 360, so raw Euler
        // minima and maxima need no wrapping; for example, yaw 90 sweeps 45 to 135.
        World_SecurityCamera camera = Play.All<World_SecurityCamera>().First(c => c.initialRotation.y > 50 && c.initialRotation.y < 310);
        Material material = camera.GetComponent<Renderer>().material;
        float low = 360, high = 0;
        for (int frame = 0; frame < 600; frame++)
        {
            Play.Run("wait 1");
            low = System.Math.Min(low, camera.transform.rotation.eulerAngles.y);
            high = System.Math.Max(high, camera.transform.rotation.eulerAngles.y);
        }
        Assert.InRange(low, camera.initialRotation.y - 46, camera.initialRotation.y - 44);
        Assert.InRange(high, camera.initialRotation.y + 44, camera.initialRotation.y + 46);

        Play.Player.position = camera.transform.position + camera.transform.forward * 1.5f;
        Play.Run("wait 1");
        // With the player 1.5 units in front of the lens the material turns blue; 1.5 units behind
        // it, the material returns to white.
        Assert.Equal(Color.blue, material.color);
        Play.Player.position = camera.transform.position - camera.transform.forward * 1.5f;
        Play.Run("wait 1");
        Assert.Equal(Color.white, material.color);

        // Aimed at yaw 10, near where Euler y wraps, the sweep still turns back 45 degrees either side.
        camera.transform.rotation = Quaternion.Euler(camera.initialRotation.x, 10, 0);
        // initialRotation is read again so the sweep centres on the new yaw.
        camera.initialRotation = camera.transform.rotation.eulerAngles;
        low = 360; high = -360;
        for (int frame = 0; frame < 600; frame++)
        {
            Play.Run("wait 1");
            // Maps yaw to a signed offset from 10 in the range -180 to 180. For example, yaw 335
            // gives (335 - 10 + 540) % 360 - 180 = -35, and yaw 55 gives 45.
            float turned = (camera.transform.rotation.eulerAngles.y - 10 + 540) % 360 - 180;
            low = System.Math.Min(low, turned);
            high = System.Math.Max(high, turned);
        }
        Assert.InRange(low, -46, -44);
        Assert.InRange(high, 44, 46);
    }
}
