// The engine's part for the example: the scenes MENU, GAME, TUTORIAL_1 and MOVEMENT, each built
// by a short method with the Inspector values; art is a blank Texture2D.
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>Build order 0 MENU, 1 GAME, 2 TUTORIAL_1, 3 MOVEMENT.</summary>
    public static void Register()
    {
        // A command-line scene argument or a Message's LevelToLoad, such as "MENU" below, must
        // match one of these names.
        EngineHost.RegisterScene("MENU", Menu);
        EngineHost.RegisterScene("GAME", Game);
        EngineHost.RegisterScene("TUTORIAL_1", Tutorial);
        EngineHost.RegisterScene("MOVEMENT", Movement);
    }

    public static void Menu()
    {
        // Program's status line reads Fade and Logo by name, and its click command looks for the
        // object named Menu.
        MainCamera();
        GameObject fade = new GameObject("Fade");
        fade.AddComponent<Image>();
        fade.AddComponent<ScreenFade>();
        GameObject logo = new GameObject("Logo");
        logo.AddComponent<Image>();
        GameObject menu = new GameObject("Menu");
        menu.AddComponent<MenuButtons>();
        // MainMenuJuiciness gets the Logo object through GameLogo only after AddComponent has
        // already run its Awake.
        menu.AddComponent<MainMenuJuiciness>().GameLogo = logo;
    }

    public static void Game() => Level(false);

    public static void Tutorial() => Level(true);

    public static void Movement()
    {
        // The movement scene holds a player driven by Player_Movement, a camera, and a GameMap
        // that is added but disabled.
        GameObject player = Player();
        Player_Movement movement = player.AddComponent<Player_Movement>();
        movement.Speed_Walk = 2;
        movement.Speed_Sneak = 1;
        movement.Speed_Run = 3.5f;
        MainCamera();
        // AddComponent runs Awake before returning, so the GameMap's Awake has already run when
        // enabled is set to false.
        new GameObject("GameMap").AddComponent<GameMap>().enabled = false;
    }

    static void Level(bool tutorial)
    {
        GameObject map = new GameObject("GameMap");
        // AddComponent runs Awake at once, so every GameMap field below is set after its Awake,
        // and only code that runs later sees them.
        GameMap gameMap = map.AddComponent<GameMap>();
        gameMap.TutorialLevel = tutorial;
        // The map is 200 by 200, with StartPoint 20.
        gameMap.SizeX = gameMap.SizeY = 200;
        gameMap.StartPoint = 20;
        // The tutorial's five rooms match the five RoomSetup entries and five guide messages
        // below. Secondary rooms and security cameras are turned on only outside the tutorial.
        gameMap.RoomsCount = tutorial ? 5 : 7;
        gameMap.Generate_SecondaryRooms = gameMap.Generate_SecurityCameras = !tutorial;
        // Every texture is a blank 1x1 one from Art, and every material is a new default Material.
        gameMap.Textures_Wall = new[] { Art(), Art(), Art(), Art() };
        gameMap.Textures_Floor = new[] { Art(), Art(), Art() };
        gameMap.Texture_Enemy = Art();
        gameMap.Texture_DoorOpen = Art();
        gameMap.Texture_DoorClosed = Art();
        gameMap.Texture_WallFloor = Art();
        gameMap.Material_Transparent = new Material();
        gameMap.Material_Floor = new Material();
        gameMap.Material_Shadow = new Material();
        // Only 1x1 props without jitter have colliders, so none stands in front of a door.
        gameMap.Props = new[]
        {
            new Prop { Tex = Art(), Size = new Vector2(2, 1), Scale = new Vector2(0.9f, 0.9f), Height = 0.3f },
            new Prop { Tex = Art(), Col = true, Size = new Vector2(1, 1), Scale = new Vector2(0.8f, 0.8f), Height = 0.5f, Lootable = true },
            new Prop { Tex = Art(), Col = true, Size = new Vector2(1, 1), Scale = new Vector2(0.9f, 0.9f), Height = 1, HideSpot = true },
            new Prop { Tex = Art(), Col = true, Size = new Vector2(1, 1), Scale = new Vector2(0.6f, 0.6f), Height = 0.5f, ExtraRotation = true },
            new Prop { Tex = Art(), Size = new Vector2(2, 1), Scale = new Vector2(0.9f, 0.5f), Height = 0.5f },
            new Prop { Tex = Art(), Size = new Vector2(1, 1), Scale = new Vector2(0.5f, 0.5f), Height = 0.5f, ExtraPosition = true },
        };
        // Debris uses the same Prop type, but no entry sets Col.
        gameMap.Debris = new[]
        {
            new Prop { Tex = Art(), Size = new Vector2(1, 1), Scale = new Vector2(0.8f, 0.8f), Height = 0.05f },
            new Prop { Tex = Art(), Size = new Vector2(2, 1), Scale = new Vector2(0.9f, 0.9f), Height = 0.05f },
        };
        gameMap.Carpets = new[] { new Carpet { Vertical = Art(), Horizontal = Art() }, new Carpet { Vertical = Art(), Horizontal = Art() } };
        // The AStar object carries the AstarPath component and is handed to the map through its
        // AStar field.
        gameMap.AStar = new GameObject("AStar");
        gameMap.AStar.AddComponent<AstarPath>();

        GameObject player = Player();
        // Level players act through Player_Actions rather than Player_Movement, with the same
        // three speeds as the MOVEMENT scene.
        Player_Actions actions = player.AddComponent<Player_Actions>();
        actions.Speed_Walk = 2;
        actions.Speed_Sneak = 1;
        actions.Speed_Run = 3.5f;
        Player_Data data = player.AddComponent<Player_Data>();
        // The tutorial starts the player with one lockpick and the full game with none.
        data.MaxLockPicks = tutorial ? 1 : 0;
        data.Messages_OpeningDoor = new[] { "Picking the lock", "Working the pins" };
        data.Messages_LootLockPicks = new[] { "Found a lockpick", "Found two lockpicks" };
        // The first loot message is an empty string.
        data.Messages_LootMisc = new[] { "", "Nothing useful here", "Only old papers" };
        gameMap.PlayerObject = player;
        MainCamera();

        // Levels get a Fade image with ScreenFade, as the menu does, but no Logo, so the status
        // line shows logo=-.
        new GameObject("Fade").AddComponent<Image>().gameObject.AddComponent<ScreenFade>();
        actions.ProgressBar = new GameObject("ProgressBar");
        // Program's status reads the progress bar's child named Text. Both children are made
        // before the bar itself is deactivated, and PressLMB starts inactive as well.
        Child(actions.ProgressBar, "Text").AddComponent<Text>();
        Child(actions.ProgressBar, "PressLMB").SetActive(false);
        actions.ProgressBar.SetActive(false);
        actions.DeathMessage = new GameObject("DeathMessage");
        // DeathMessage starts inactive, so the status shows dead=no until something activates it.
        actions.DeathMessage.SetActive(false);
        // Program shows picks only while LockpicksBox is active, reading the text of its
        // CurrentLockPicks child.
        Child(new GameObject("LockpicksBox"), "CurrentLockPicks").AddComponent<Text>();
        new GameObject("GUI").AddComponent<SetUpGUIElements>();

        if (tutorial)
        {
            // Of these rooms, only the third is dark and has a light switch; the first two have no
            // enemies.
            map.AddComponent<LevelBuildHelper>().Rooms = new[]
            {
                new RoomSetup { LightOn = true, Props = new[] { 0 }, Enemies = new int[0] },
                new RoomSetup { LightOn = true, DoorOpen = false, Props = new[] { 1 }, Enemies = new int[0] },
                new RoomSetup { LightOn = false, LightSwitch = true, DoorOpen = true, Props = new int[0], Enemies = new[] { 0 } },
                new RoomSetup { LightOn = true, DoorOpen = true, Props = new[] { 2 }, Enemies = new[] { 1 } },
                new RoomSetup { LightOn = true, DoorOpen = true, Props = new int[0], Enemies = new int[0] },
            };
            // There is one message per room. Only the last names a level, MENU, while the others
            // leave LevelToLoad empty.
            map.AddComponent<TutorialLevelGuide>().Messages = new[]
            {
                Message("", "W, A, S and D move you; Q shows the whole level.", "Walk to the door ahead. Press E to go on."),
                Message("", "A locked door takes a lockpick: press E beside it.", "Press E at a chest to loot it for more picks."),
                Message("", "This room is dark: its light switch is by the door.", "Guards see you in their cone, and relight dark rooms."),
                Message("", "Press E at a wardrobe to hide in it, and again to come out.", "Press E behind a guard to take him down; LeftControl drags the body."),
                Message("MENU", "That is all. Good luck."),
            };
        }
    }

    /// <summary>
    /// Each guide message is built with Display set to true, and the parts after levelToLoad become
    /// its Messages.
    /// </summary>
    static Message Message(string levelToLoad, params string[] parts) => new Message { Display = true, Messages = parts, LevelToLoad = levelToLoad };

    static Texture2D Art() => new Texture2D(1, 1);

    static GameObject Child(GameObject parent, string name)
    {
        GameObject child = new GameObject(name);
        // Parenting goes through the transform, which Program's Active and
        // GameObject.activeInHierarchy follow upward.
        child.transform.parent = parent.transform;
        return child;
    }

    static void MainCamera()
    {
        // The camera is tagged MainCamera for Program's View, which reads Camera.main. Its
        // orthographic size 6 gives the 13-row picture, and it sits 6 units above the origin.
        GameObject camera = new GameObject("Main Camera") { tag = "MainCamera" };
        camera.AddComponent<Camera>().orthographicSize = 6;
        camera.transform.position = new Vector3(0, 6, 0);
    }

    static GameObject Player()
    {
        // Program's status finds the Player by name, and its Graphic child is the object View
        // marks '@'.
        GameObject player = new GameObject("Player") { tag = "Player" };
        CharacterController controller = player.AddComponent<CharacterController>();
        controller.radius = 0.3f;
        controller.height = 1;
        GameObject graphic = Child(player, "Graphic");
        graphic.AddComponent<SpriteRenderer>();
        graphic.AddComponent<Animator>();
        // The player starts at the origin, 0.9 units up.
        player.transform.position = new Vector3(0, 0.9f, 0);
        return player;
    }
}
