/*
 * Generates a random chain of rectangular rooms on an integer grid and turns it into cube
 * primitives, once, on the first Update after Start. Start allocates the MAP grid and the Rooms
 * array; generation then places each room so it shares a wall with the previous one, stamps it
 * into MAP, and at once adds its shadow, carpet, props, enemies and, sometimes, a side room. After
 * that loop, Create_Doors cuts doors and light switches into the shared walls, BuildMAP turns
 * every MAP cell into GameObjects, and the A* graph is rescanned. MAP is the state all of these
 * share: the Create_ methods write cell codes into it and BuildMAP reads them back, so the codes
 * and this order of calls must stay in step. With TutorialLevel set, most random choices are
 * replaced by per-room settings from a LevelBuildHelper.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// One MAP cell is one world unit. Cell (mx, my) is built at world x = mx and z = -my. A room at
/// PosX covers MAP columns StartPoint + PosX - SizeX/2 through that plus SizeX - 1, and rows work
/// the same way. Walls, doors, switches, props and debris all read the four neighbours of their
/// cell, so every stamped room must lie at least one cell inside the MAP bounds or those lookups go
/// out of range.
/// </summary>
public class GameMap : MonoBehaviour
{


    //Tutorial
    public bool TutorialLevel;

    //Map Size-Properties
    public int SizeX;
    /// <summary>
    /// Together with SizeX, this is the MAP grid's extent in cells. Start allocates MAP from both,
    /// and BuildMAP scans every cell, so they bound where rooms may be stamped.
    /// </summary>
    public int SizeY;
    /// <summary>
    /// Offset added to every room coordinate whenever MAP is indexed or a world position is
    /// computed. Room 0 itself is placed at StartPoint + 15, so its cells begin at 2 × StartPoint +
    /// 15 minus half its size.
    /// </summary>
    public int StartPoint;
    /// <summary>
    /// Target room count. Outside the tutorial, Start shifts it by a roll from -2 to 2 before
    /// sizing Rooms, so a value of 6 gives 4 to 8 rooms. In the tutorial, lBH.Rooms is indexed by
    /// the same IDs, so it needs at least this many entries.
    /// </summary>
    public int RoomsCount;

    //Properties
    public bool Generate_SecondaryRooms;
    /// <summary>
    /// Enables both the per-room SecurityCamera roll in Update and the corner camera placement in
    /// Create_Props. With it off, Create_Props also reserves no corner cells.
    /// </summary>
    public bool Generate_SecurityCameras;

    //Textures
    public Texture2D[] Textures_Wall;
    /// <summary>
    /// Each room picks one index into this array in Create_Room and stores it in MAP layer 1 of its
    /// interior. BuildFloor reads it back, so the array must hold at least one texture.
    /// </summary>
    public Texture2D[] Textures_Floor;
    public Texture2D Texture_Enemy;
    /// <summary>
    /// Both door textures are handed to every World_Door built in BuildMAP, whatever its starting
    /// state.
    /// </summary>
    public Texture2D Texture_DoorOpen;
    public Texture2D Texture_DoorClosed;
    /// <summary>
    /// Used only for the floor cube under each wall cell, which is never put on the walkable layer.
    /// </summary>
    public Texture2D Texture_WallFloor;

    //Generation
    [System.NonSerialized]
    public bool wasGenerated;
    /// <summary>
    /// MAP layers. Layer 0 is the cell kind: 0 empty, 1 floor, -1 floor kept free of props, 2 wall,
    /// 3 closed door, 4 open door, 5 light switch, 6 prop, 7 security camera, 8 debris. Layer 1 is
    /// the floor texture index. Layer 2 is the wall side (1 left/right column, 2 top/bottom row, 3
    /// corner), the switch side, or a prop or debris index. Layer 3 is the owning room for doors,
    /// switches and cameras.
    /// </summary>
    [System.NonSerialized]
    public int[,,] MAP;

    //Rooms
    public Room[] Rooms;
    /// <summary>
    /// Small props scattered on deeper cells. A Prop's Size is its footprint in cells, extending
    /// toward +x and +y from the anchor cell that MAP marks with kind 8.
    /// </summary>
    public Prop[] Debris;
    /// <summary>
    /// Wall-side props. Layer 2 of a kind-6 anchor cell indexes this array, and BuildMAP applies
    /// that entry's Size, Scale, Height, texture and flags.
    /// </summary>
    public Prop[] Props;
    /// <summary>
    /// A room's Carpet field indexes this array, or is -1 for none. Create_Room uses the Vertical
    /// texture when the room is wider than tall.
    /// </summary>
    public Carpet[] Carpets;

    //Player
    public GameObject PlayerObject;
    /// <summary>
    /// Written by BuildMAP with the position where the player was placed in room 0.
    /// </summary>
    public Vector3 StartPosition;

    //Tutorial
    LevelBuildHelper lBH;

    //AStar
    public GameObject AStar;
    /// <summary>
    /// AstarPath taken from the AStar object in Start. It is scanned once, after BuildMAP, so the
    /// graph is built over the new floor and wall cubes.
    /// </summary>
    AstarPath asp;

    //Materials
    public Material Material_Transparent;
    /// <summary>
    /// Floors, carpets, enemies and light switches all get this material. Setting mainTexture or
    /// color afterwards goes through Renderer.material, which gives each renderer its own copy, so
    /// per-object tints and textures stay local.
    /// </summary>
    public Material Material_Floor;
    /// <summary>
    /// Applied to the per-room shadow cubes made in Create_Shadow.
    /// </summary>
    public Material Material_Shadow;

    /// <summary>
    /// Stays false until ScreenFade.FadeOut reports completion through its out argument. Until
    /// then, Update looks up the Fade object and calls FadeOut every frame.
    /// </summary>
    bool fadedOut;

    /// <summary>
    /// Runs before the first Update, so MAP and Rooms already exist when generation starts there.
    /// Rooms is sized from the count after the random shift, and every later loop uses
    /// Rooms.Length.
    /// </summary>
    void Start()
    {
        // A fresh grid is allocated on every scene load. Layer 0 is set to 0 (empty) for every
        // cell, and the other layers keep their default zero.
        MAP = new int[SizeX, SizeY, 4];

        for (int x = 0; x < SizeX; x++)
        {
            for (int y = 0; y < SizeY; y++)
            {
                MAP[x, y, 0] = 0;
            }
        }

        if (!TutorialLevel)
        {
            // Integer Random.Range excludes its upper bound, so this adds a value from -2 to 2.
            RoomsCount += Random.Range(-2, 3);
        }
        else
        {
            // Only the tutorial path reads lBH. The random path never touches it.
            lBH = gameObject.GetComponent<LevelBuildHelper>();
        }

        Rooms = new Room[RoomsCount];

        // Update later calls Scan on this component, so the AStar object needs an AstarPath.
        asp = AStar.GetComponent<AstarPath>();
        Cursor.visible = false;
    }

    ////RESET
    void Update()
    {
        // Joystick button 7 reloads the scene synchronously through Reset, while R starts an
        // asynchronous reload. Either way, Start runs again and a new random layout is generated.
        if (Input.GetKeyUp(KeyCode.JoystickButton7))
        {
            Reset();
        }
        if (Input.GetKeyUp(KeyCode.R))
        {
            Application.LoadLevelAsync(Application.loadedLevel);
        }

        // Needs an active object named Fade with a ScreenFade component. The lookup repeats every
        // frame until fadedOut turns true.
        if (!fadedOut)
        {
            GameObject.Find("Fade").GetComponent<ScreenFade>().FadeOut(0.02f, Color.black, out fadedOut);
        }

        // Generation runs on the first Update rather than in Start, and wasGenerated limits it to
        // once per scene load. The loop depends on order: the previous room's size, position and
        // Neighbours must be final before the next room is placed against it.
        if (!wasGenerated)
        {

            #region Generation
            // Rooms are built strictly in ID order. Each pass stamps room ID into MAP and fills it
            // with props and enemies before any later room or door exists.
            for (int ID = 0; ID < RoomsCount; ID++)
            {
                Rooms[ID] = new Room();
                Rooms[ID].Corridor = false;

                if (!TutorialLevel)
                {
                    // A corridor is never followed directly by another corridor, and the last room
                    // is never a corridor. Otherwise the roll passes on 61 to 99, a 39 percent
                    // chance.
                    if (ID > 0 && !Rooms[ID - 1].Corridor)
                    {
                        if (ID < Rooms.Length - 1 && Random.Range(0, 100) > 60)
                        {
                            Rooms[ID].Corridor = true;
                        }
                    }
                }
                else
                {
                    // The tutorial copies the corridor flag by room ID from lBH.
                    if (lBH.Rooms[ID].Corridor)
                    {
                        Rooms[ID].Corridor = true;
                    }
                }


                if (ID > 0)
                {
                    // 39 percent of rooms attach along +x, to the right of their predecessor. The
                    // rest attach along +y, which means further down in MAP rows and further
                    // toward -z in the world.
                    if (Random.Range(0, 100) > 60)
                    {

                        int x;
                        int y;

                        // The new width is 8 to 13 cells.
                        int sizeX = Random.Range(8, 14);

                        // x counts the new room's cells left of its PosX, and y counts the
                        // predecessor's cells from its PosX to its right wall inclusive, so the
                        // PosX below lands the new left wall on the old right wall. Example: with
                        // an old width of 11 (y = 6) and a new width of 10 (x = 5), PosX grows by
                        // 5 + 6 - 1 = 10. The old room spans PosX-5..PosX+5, and the new one
                        // starts at PosX+10-5 = PosX+5.
                        if (sizeX % 2 == 0)
                        {
                            x = sizeX - (sizeX / 2);
                        }
                        else
                        {
                            x = sizeX / 2;
                        }

                        if (Rooms[ID - 1].SizeX % 2 == 0)
                        {
                            y = Rooms[ID - 1].SizeX - (Rooms[ID - 1].SizeX / 2);
                        }
                        else
                        {
                            y = (Rooms[ID - 1].SizeX / 2) + 1;
                        }

                        // Neighbours holds 1-based room numbers, with 0 meaning none. Slots 2 and
                        // 3 link along x (2 back to the predecessor, 3 forward to the successor),
                        // and slots 0 and 1 do the same along y. Create_Doors and
                        // Create_SecondaryRoom rely on this layout.
                        Rooms[ID].Neighbours = new int[4];

                        for (int x1 = 0; x1 < 4; x1++)
                        {
                            Rooms[ID].Neighbours[x1] = 0;
                        }

                        // ID + 1 is this room's 1-based number, written into the predecessor's
                        // forward x slot. ID in slot 2 is the predecessor's 1-based number, (ID -
                        // 1) + 1.
                        Rooms[ID - 1].Neighbours[3] = ID + 1;
                        Rooms[ID].Neighbours[2] = ID;

                        Rooms[ID].PosX = Rooms[ID - 1].PosX + x + y - 1;

                        // If the predecessor was itself entered from -y (its slot 0 is set), the
                        // new room moves 2 or 3 cells further along +y. Otherwise it drifts by -2
                        // to 2.
                        if (Rooms[ID - 1].Neighbours[0] != 0)
                        {
                            Rooms[ID].PosY = Rooms[ID - 1].PosY + Random.Range(2, 4);
                        }
                        else
                        {
                            Rooms[ID].PosY = Rooms[ID - 1].PosY + Random.Range(-2, 3);
                        }

                        Rooms[ID].SizeX = sizeX;

                        // Along x, the corridor flag only changes the perpendicular size: 4 to 5
                        // cells high instead of 9 to 13.
                        if (!Rooms[ID].Corridor)
                        {
                            Rooms[ID].SizeY = Random.Range(9, 14);
                        }
                        else
                        {
                            Rooms[ID].SizeY = Random.Range(4, 6);
                        }
                    }
                    else
                    {

                        int x;
                        int y;

                        // This mirrors the +x branch with the axes swapped. x counts the new
                        // room's rows above its PosY, y counts the predecessor's rows from its
                        // PosY to its bottom wall, and PosY steps by x + y - 1 so both rooms share
                        // one wall row.
                        int sizeY = Random.Range(8, 14);

                        if (sizeY % 2 == 0)
                        {
                            x = sizeY - (sizeY / 2);
                        }
                        else
                        {
                            x = sizeY / 2;
                        }

                        if (Rooms[ID - 1].SizeY % 2 == 0)
                        {
                            y = Rooms[ID - 1].SizeY - (Rooms[ID - 1].SizeY / 2);
                        }
                        else
                        {
                            y = (Rooms[ID - 1].SizeY / 2) + 1;
                        }

                        Rooms[ID].Neighbours = new int[4];

                        for (int x1 = 0; x1 < 4; x1++)
                        {
                            Rooms[ID].Neighbours[x1] = 0;
                        }

                        // The predecessor's slot 1 points forward along +y to this room, and this
                        // room's slot 0 points back.
                        Rooms[ID - 1].Neighbours[1] = ID + 1;
                        Rooms[ID].Neighbours[0] = ID;

                        // A predecessor entered from -x (slot 2 set) pushes the new room 2 or 3
                        // cells along +x. Otherwise the x drift is -2 to 2.
                        if (Rooms[ID - 1].Neighbours[2] != 0)
                        {
                            Rooms[ID].PosX = Rooms[ID - 1].PosX + Random.Range(2, 4);
                        }
                        else
                        {
                            Rooms[ID].PosX = Rooms[ID - 1].PosX + Random.Range(-2, 3);
                        }

                        Rooms[ID].PosY = Rooms[ID - 1].PosY + x + y - 1;

                        // Corridors placed along y are 4 to 5 cells wide; ordinary rooms are 7 to
                        // 13.
                        if (!Rooms[ID].Corridor)
                        {
                            Rooms[ID].SizeX = Random.Range(7, 14);
                        }
                        else
                        {
                            Rooms[ID].SizeX = Random.Range(4, 6);
                        }

                        Rooms[ID].SizeY = sizeY;
                    }

                    if (!TutorialLevel)
                    {
                        // Only rolls 0 to 40 keep the light on, so about 41 percent of random
                        // rooms start lit.
                        if (Random.Range(0, 100) > 40)
                        {
                            Rooms[ID].LightOn = false;
                        }
                        else
                        {
                            Rooms[ID].LightOn = true;
                        }
                    }
                    else
                    {
                        // In the tutorial, lights are copied per ID from lBH.
                        Rooms[ID].LightOn = lBH.Rooms[ID].LightOn;
                    }

                    // The last room gets no shadow cube and is always lit, whatever was chosen
                    // above. Create_Room's carpet reads the room's Shadow, which is why it checks
                    // for the last ID.
                    if (ID != Rooms.Length - 1)
                    {
                        Create_Shadow(ID);
                    }
                    else
                    {
                        Rooms[ID].LightOn = true;
                    }

                }
                else
                {

                    // Room 0 anchors the chain. It has no predecessor, its Neighbours slots are
                    // all zero until room 1 sets one, it is always lit, and it sits at StartPoint
                    // + 15 on both axes, where BuildMAP later puts the camera and the player.
                    Rooms[ID].Neighbours = new int[4];
                    Rooms[ID].PosX = StartPoint + 15;
                    Rooms[ID].PosY = StartPoint + 15;
                    Rooms[ID].SizeX = Random.Range(8, 12);
                    Rooms[ID].SizeY = Random.Range(8, 12);
                    Rooms[ID].LightOn = true;
                    Create_Shadow(0);
                }

                // A Carpet of -1 means none. Non-corridor rooms get a carpet on 64 percent of
                // rolls (36 to 99). It must be set before Create_Room, which reads it.
                Rooms[ID].Carpet = -1;
                if (Random.Range(0, 100) > 35 && !Rooms[ID].Corridor)
                {
                    Rooms[ID].Carpet = Random.Range(0, Carpets.Length);
                }
                // The five-argument overload also lays the carpet from the Shadow made above, so
                // Create_Shadow must have run first.
                Create_Room(Rooms[ID].PosX, Rooms[ID].PosY, Rooms[ID].SizeX, Rooms[ID].SizeY, ID);

                // Rolls 76 to 99, 24 percent, set the SecurityCamera flag. With the option off,
                // the flag is left untouched.
                if (Generate_SecurityCameras)
                {
                    if (Random.Range(0, 100) > 75)
                    {
                        Rooms[ID].SecurityCamera = true;
                    }
                    else
                    {
                        Rooms[ID].SecurityCamera = false;
                    }
                }

                // Props are placed right after the room is stamped, before its successor and any
                // doors exist. BuildMAP later drops any prop that ends up beside a door.
                Create_Props(ID);

                if (!TutorialLevel)
                {
                    // Rooms 0 and 1 and the last room get no random enemies. Each other room gets
                    // one try at 69 percent (rolls above 30) and, on 44 percent of rolls, a second
                    // try at 79 percent (rolls above 20).
                    if (ID > 1 && ID < Rooms.Length - 1)
                    {
                        Create_Enemies(ID, -1, 30);
                        if (Random.Range(0, 100) > 55)
                        {
                            Create_Enemies(ID, -1, 20);
                        }
                    }
                }
                else
                {
                    // Each listed enemy type is spawned with chance 0, which passes on every roll
                    // except 0.
                    if (lBH.Rooms[ID].Enemies.Length > 0)
                    {

                        for (int i = 0; i < lBH.Rooms[ID].Enemies.Length; i++)
                        {
                            Create_Enemies(ID, lBH.Rooms[ID].Enemies[i], 0);
                        }
                    }
                }

                if (Generate_SecondaryRooms)
                {
                    // Side rooms are tried on 44 percent of rooms other than the last.
                    // Create_SecondaryRoom itself builds only when the room's slot 0 is empty.
                    if (ID < Rooms.Length - 1 && Random.Range(0, 100) > 55)
                    {
                        Create_SecondaryRoom(Rooms[ID], ID);
                    }
                }
            }

            // Doors and light switches are cut from the finished Neighbours links once every room
            // is stamped. BuildMAP then turns the whole grid into objects.
            Create_Doors();

            BuildMAP();
            // The pathfinding graph is scanned only after BuildMAP has created the floor and wall
            // cubes it has to see.
            asp.Scan();

            wasGenerated = true;

            #endregion
        }
    }

    /// <summary>
    /// Stamps a w by h rectangle into MAP around (x, y), covering columns x - w/2 through x - w/2 +
    /// w - 1, offset by StartPoint. Border cells become walls with layer 2 set to 1 on the side
    /// columns, 2 on the top and bottom rows and 3 on the corners; later writes win, so a corner
    /// ends as 3. Interior cells become floor with one random texture for the whole rectangle.
    /// Earlier content in the rectangle is overwritten. This overload lays no carpet.
    /// </summary>
    void Create_Room(int x, int y, int w, int h)
    {
        int floor = Random.Range(0, Textures_Floor.Length);
        for (int iX = 0; iX < w; iX++)
        {
            for (int iY = 0; iY < h; iY++)
            {
                if (iX == 0 || iX == w - 1 || iY == 0 || iY == h - 1)
                {
                    // For w = 10 and iX from 0 to 9, the column runs from x - 5 to x + 4, so an
                    // even-sized room has one more cell left of its centre than right of it.
                    MAP[StartPoint + x + iX - w / 2, StartPoint + y + iY - h / 2, 0] = 2;

                    if (iX == 0 || iX == w - 1)
                    {
                        MAP[StartPoint + x + iX - w / 2, StartPoint + y + iY - h / 2, 2] = 1;
                    }
                    if (iY == 0 || iY == h - 1)
                    {
                        MAP[StartPoint + x + iX - w / 2, StartPoint + y + iY - h / 2, 2] = 2;
                    }
                    if ((iX == 0 && iY == 0) || (iX == 0 && iY == h - 1) || (iX == w - 1 && iY == 0) || (iX == w - 1 && iY == h - 1))
                    {
                        MAP[StartPoint + x + iX - w / 2, StartPoint + y + iY - h / 2, 2] = 3;
                    }
                }
                else
                {
                    MAP[StartPoint + x + iX - w / 2, StartPoint + y + iY - h / 2, 0] = 1;
                    MAP[StartPoint + x + iX - w / 2, StartPoint + y + iY - h / 2, 1] = floor;
                }
            }
        }
    }
    /// <summary>
    /// Stamps cells exactly as the four-argument overload does, then optionally adds a carpet for
    /// room id. The carpet is a cube without a collider, laid over the room's Shadow footprint,
    /// shrunk by 2 or 3 cells, jittered by up to half a cell per axis, and centred at height 0.1.
    /// </summary>
    void Create_Room(int x, int y, int w, int h, int id)
    {
        int floor = Random.Range(0, Textures_Floor.Length);
        for (int iX = 0; iX < w; iX++)
        {
            for (int iY = 0; iY < h; iY++)
            {
                if (iX == 0 || iX == w - 1 || iY == 0 || iY == h - 1)
                {
                    MAP[StartPoint + x + iX - w / 2, StartPoint + y + iY - h / 2, 0] = 2;

                    if (iX == 0 || iX == w - 1)
                    {
                        MAP[StartPoint + x + iX - w / 2, StartPoint + y + iY - h / 2, 2] = 1;
                    }
                    if (iY == 0 || iY == h - 1)
                    {
                        MAP[StartPoint + x + iX - w / 2, StartPoint + y + iY - h / 2, 2] = 2;
                    }
                    if ((iX == 0 && iY == 0) || (iX == 0 && iY == h - 1) || (iX == w - 1 && iY == 0) || (iX == w - 1 && iY == h - 1))
                    {
                        MAP[StartPoint + x + iX - w / 2, StartPoint + y + iY - h / 2, 2] = 3;
                    }
                }
                else
                {
                    MAP[StartPoint + x + iX - w / 2, StartPoint + y + iY - h / 2, 0] = 1;
                    MAP[StartPoint + x + iX - w / 2, StartPoint + y + iY - h / 2, 1] = floor;
                }
            }
        }

        // The last room has no Shadow, so the id check has to come before Rooms[id].Shadow is read
        // below.
        if (id < Rooms.Length - 1 && Rooms[id].Carpet > -1)
        {
            // For a Shadow 8 cells wide, the carpet width ranges from 8 - 3 - 0.5 = 4.5 to 8 - 2 +
            // 0.5 = 6.5.
            int smaller = Random.Range(2, 4);
            GameObject carpet = GameObject.CreatePrimitive(PrimitiveType.Cube);
            carpet.transform.localScale = new Vector3(Rooms[id].Shadow.transform.localScale.x - smaller + Random.Range(-0.5f, 0.5f), 1, Rooms[id].Shadow.transform.localScale.z - smaller + Random.Range(-0.5f, 0.5f));
            carpet.transform.position = new Vector3(Rooms[id].Shadow.transform.position.x, 0.1f, Rooms[id].Shadow.transform.position.z);
            carpet.GetComponent<Collider>().enabled = false;
            carpet.GetComponent<Renderer>().material = Material_Floor;
            // Rooms wider than they are tall get the Carpet's Vertical texture; the others get
            // Horizontal.
            if (Rooms[id].SizeX > Rooms[id].SizeY)
            {
                carpet.GetComponent<Renderer>().material.mainTexture = Carpets[Rooms[id].Carpet].Vertical;
            }
            else
            {
                carpet.GetComponent<Renderer>().material.mainTexture = Carpets[Rooms[id].Carpet].Horizontal;
            }
        }
    }
    /// <summary>
    /// Adds a small side room toward -y, above room r, when r's first empty Neighbours slot is slot
    /// 0. The side room is r.SizeX - 2 wide and 5 or 6 cells tall, shares its bottom wall with r's
    /// top wall, and gets one closed door in that wall owned by room ID. It gets no Rooms entry,
    /// shadow, props or enemies.
    /// </summary>
    void Create_SecondaryRoom(Room r, int ID)
    {
        // n becomes the index of the first zero slot, or stays -1 when all four are taken. When
        // this runs, the next room does not exist yet, so slots 1 and 3 are still zero and the
        // test reduces to whether r was entered from -y.
        int n = -1;
        for (int i = 0; i < r.Neighbours.Length; i++)
        {
            if (n == -1 && r.Neighbours[i] == 0)
            {
                n = i;
            }
        }
        if (n == 0)
        {
            int x; int y;
            // Integer Random.Range excludes its upper bound, so this always returns r.SizeX - 2.
            // The side room's side walls therefore sit one cell inside r's.
            int sizeX = Random.Range(r.SizeX - 2, r.SizeX - 1);
            int sizeY = Random.Range(5, 7);

            // x counts the side room's rows from its centre row down to its bottom wall, and y
            // counts r's rows from its top wall to just above PosY, so cY = r.PosY - x - y + 1
            // puts both walls on one row. Example: with r.SizeY = 10 and sizeY = 6, x = 3 and y =
            // 5, so cY = PosY - 7 and the side room spans rows PosY - 10 to PosY - 5, the row of
            // r's top wall.
            if (sizeY % 2 == 0)
            {
                x = sizeY / 2;
            }
            else
            {
                x = sizeY - (sizeY / 2);
            }
            if (r.SizeY % 2 == 0)
            {
                y = r.SizeY / 2;
            }
            else
            {
                y = r.SizeY - (r.SizeY / 2) - 1;
            }

            // cX centres the side room on r. For r.SizeX = 10 it equals PosX, giving columns PosX
            // - 4 to PosX + 3 inside r's PosX - 5 to PosX + 4.
            int cX = r.PosX + (r.SizeX / 2) - (sizeX / 2) - 1;
            int cY = r.PosY - x - y + 1;

            Create_Room(cX, cY, sizeX, sizeY);

            // s is half of sizeY rounded up, which is 3 for both 5 and 6, so cY + s - 1 is the
            // side room's bottom row, the shared wall.
            int s; if (sizeY % 2 == 0)
            {
                s = sizeY / 2;
            }
            else
            {
                s = (sizeY / 2) + 1;
            }
            // The door is a closed door in column cX of the shared wall. It borrows the floor
            // texture of the cell just below it, inside r, and records ID as its owner.
            MAP[StartPoint + cX, StartPoint + cY + s - 1, 0] = 3;
            MAP[StartPoint + cX, StartPoint + cY + s - 1, 1] = MAP[StartPoint + cX, StartPoint + cY + s, 1];
            MAP[StartPoint + cX, StartPoint + cY + s - 1, 3] = ID;
        }
    }

    #region Create Generation Buildings
    /// <summary>
    /// Makes a cube over the room's interior, SizeX - 2 by SizeY - 2 cells, at height 2, and gives
    /// it a World_Shadow holding the room index. Create_Room's carpet and tutorial enemy waypoints
    /// read its transform, so it must exist before they run.
    /// </summary>
    void Create_Shadow(int room)
    {

        Rooms[room].Shadow = GameObject.CreatePrimitive(PrimitiveType.Cube);

        float scaleX = Rooms[room].SizeX - 2;
        float scaleY = Rooms[room].SizeY - 2;

        float x;
        float y;

        // An even size has one more cell left of PosX than right (SizeX 10 spans PosX - 5 to PosX
        // + 4), so the interior centre sits half a cell lower, at PosX - 0.5. Odd sizes are
        // symmetric.
        if (Rooms[room].SizeX % 2 == 0)
        {
            x = Rooms[room].PosX - 0.5f;
        }
        else
        {
            x = Rooms[room].PosX;
        }

        if (Rooms[room].SizeY % 2 == 0)
        {
            y = Rooms[room].PosY - 0.5f;
        }
        else
        {
            y = Rooms[room].PosY;
        }

        // The MAP y coordinate becomes world -z, matching the floor and wall cubes that BuildMAP
        // places.
        Rooms[room].Shadow.transform.position = new Vector3(StartPoint + x, 2, -(StartPoint + y));
        Rooms[room].Shadow.transform.localScale = new Vector3(scaleX, 1, scaleY);
        Rooms[room].Shadow.name = "Shadow";
        Rooms[room].Shadow.GetComponent<Renderer>().material = Material_Shadow;
        World_Shadow s = Rooms[room].Shadow.AddComponent<World_Shadow>();
        s.OwnerRoom = room;
    }
    /// <summary>
    /// Cuts a door, and usually a light switch, between each room and its predecessor. Only slots 0
    /// and 2, the links back to the predecessor, are handled, so each shared wall is processed
    /// once, from the later room. The scan walks from the later room's centre back toward the
    /// predecessor's centre along one line and converts every wall cell it meets.
    /// </summary>
    void Create_Doors()
    {
        for (int i = 0; i < Rooms.Length; i++)
        {
            for (int n = 0; n < Rooms[i].Neighbours.Length; n++)
            {
                if (Rooms[i].Neighbours[n] != 0)
                {
                    if (Rooms[i].Neighbours[n] - 1 != i)
                    {
                        if (n == 0)
                        {
                            // s = max(a, b) - 1, one column left of whichever centre lies further
                            // right. With PosX values of 20 and 18 this gives 18 + 2 - 1 = 19.
                            int a = Rooms[i].PosX;
                            int b = Rooms[Rooms[i].Neighbours[n] - 1].PosX;
                            int c = Mathf.Abs(a - b);
                            int s;
                            if (a > b)
                                s = b;
                            else
                                s = a;
                            s += c - 1;

                            // f runs from this room's PosY down to just past the predecessor's
                            // PosY, crossing the shared wall row. Every wall cell met in column s
                            // becomes a door.
                            for (int f = Rooms[i].PosY; f > Rooms[Rooms[i].Neighbours[n] - 1].PosY; f--)
                            {
                                if (MAP[StartPoint + s, StartPoint + f, 0] == 2)
                                {
                                    if (!TutorialLevel)
                                    {
                                        // Outside the tutorial, 84 percent of doors are closed
                                        // (kind 3) and 16 percent open (kind 4). The tutorial
                                        // takes the choice from the later room's DoorOpen.
                                        if (Random.Range(0, 100) > 15)
                                        {
                                            MAP[StartPoint + s, StartPoint + f, 0] = 3;
                                        }
                                        else
                                        {
                                            MAP[StartPoint + s, StartPoint + f, 0] = 4;
                                        }
                                    }
                                    else
                                    {
                                        if (lBH.Rooms[i].DoorOpen)
                                        {
                                            MAP[StartPoint + s, StartPoint + f, 0] = 4;
                                        }
                                        else
                                        {
                                            MAP[StartPoint + s, StartPoint + f, 0] = 3;
                                        }
                                    }
                                    // Here the owner is stored as i - 1, the previous room, while
                                    // the light switch below stores the 1-based neighbour value.
                                    // Read as a room index, that value is i, the room the switch
                                    // stands in.
                                    MAP[StartPoint + s, StartPoint + f, 3] = i - 1;
                                    // The door cell copies the floor texture of the next row,
                                    // which lies inside the later room i.
                                    MAP[StartPoint + s, StartPoint + f, 1] = MAP[StartPoint + s, StartPoint + f + 1, 1];
                                    // The switch goes one row into room i, beside the door: to the
                                    // right of the door column, or to the left when that cell is
                                    // wall. Outside the tutorial the last room gets none. The
                                    // write replaces whatever kind the cell held, including a prop
                                    // anchor.
                                    if (!TutorialLevel)
                                    {
                                        if (i < Rooms.Length - 1)
                                        {
                                            if (MAP[StartPoint + s + 1, StartPoint + f + 1, 0] != 2)
                                            {
                                                MAP[StartPoint + s + 1, StartPoint + f + 1, 0] = 5;
                                                // Layer 2 = 2 makes BuildMAP push the switch 0.375
                                                // toward +z, against the wall holding the door, and
                                                // lay it out wide in x.
                                                MAP[StartPoint + s + 1, StartPoint + f + 1, 2] = 2;
                                                MAP[StartPoint + s + 1, StartPoint + f + 1, 3] = Rooms[i].Neighbours[n];
                                            }
                                            else
                                            {
                                                MAP[StartPoint + s - 1, StartPoint + f + 1, 0] = 5;
                                                MAP[StartPoint + s - 1, StartPoint + f + 1, 2] = 2;
                                                MAP[StartPoint + s - 1, StartPoint + f + 1, 3] = Rooms[i].Neighbours[n];
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // In the tutorial, the switch depends on room i's
                                        // LightSwitch flag instead, and the last room is not
                                        // excluded.
                                        if (lBH.Rooms[i].LightSwitch)
                                        {
                                            if (MAP[StartPoint + s + 1, StartPoint + f + 1, 0] != 2)
                                            {
                                                MAP[StartPoint + s + 1, StartPoint + f + 1, 0] = 5;
                                                MAP[StartPoint + s + 1, StartPoint + f + 1, 2] = 2;
                                                MAP[StartPoint + s + 1, StartPoint + f + 1, 3] = Rooms[i].Neighbours[n];
                                            }
                                            else
                                            {
                                                MAP[StartPoint + s - 1, StartPoint + f + 1, 0] = 5;
                                                MAP[StartPoint + s - 1, StartPoint + f + 1, 2] = 2;
                                                MAP[StartPoint + s - 1, StartPoint + f + 1, 3] = Rooms[i].Neighbours[n];
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        if (n == 2)
                        {
                            // This is the slot 0 case with the axes swapped. s = max(PosY) - 1 is
                            // the row scanned, and f walks x from room i's PosX back toward the
                            // predecessor's.
                            int a = Rooms[i].PosY;
                            int b = Rooms[Rooms[i].Neighbours[n] - 1].PosY;
                            int c = Mathf.Abs(a - b);
                            int s;
                            if (a > b)
                                s = b;
                            else
                                s = a;
                            s += c - 1;

                            for (int f = Rooms[i].PosX; f > Rooms[Rooms[i].Neighbours[n] - 1].PosX; f--)
                            {
                                if (MAP[StartPoint + f, StartPoint + s, 0] == 2)
                                {
                                    if (!TutorialLevel)
                                    {
                                        if (Random.Range(0, 100) > 15)
                                        {
                                            MAP[StartPoint + f, StartPoint + s, 0] = 3;
                                        }
                                        else
                                        {
                                            MAP[StartPoint + f, StartPoint + s, 0] = 4;
                                        }
                                    }
                                    else
                                    {
                                        if (lBH.Rooms[i].DoorOpen)
                                        {
                                            MAP[StartPoint + f, StartPoint + s, 0] = 4;
                                        }
                                        else
                                        {
                                            MAP[StartPoint + f, StartPoint + s, 0] = 3;
                                        }
                                    }
                                    MAP[StartPoint + f, StartPoint + s, 3] = i - 1;
                                    // Here the floor texture is copied from the cell at f - 1, on
                                    // the predecessor's side of the wall.
                                    MAP[StartPoint + f, StartPoint + s, 1] = MAP[StartPoint + f - 1, StartPoint + s, 1];
                                    if (!TutorialLevel)
                                    {
                                        if (i < Rooms.Length - 1)
                                        {
                                            // The switch sits one column into room i and one row
                                            // below the door row, or one row above when that cell
                                            // is wall. Layer 2 = 1 makes BuildMAP push it 0.375
                                            // toward -x, against the door wall.
                                            if (MAP[StartPoint + f + 1, StartPoint + s + 1, 0] != 2)
                                            {
                                                MAP[StartPoint + f + 1, StartPoint + s + 1, 0] = 5;
                                                MAP[StartPoint + f + 1, StartPoint + s + 1, 2] = 1;
                                                MAP[StartPoint + f + 1, StartPoint + s + 1, 3] = Rooms[i].Neighbours[n];
                                            }
                                            else
                                            {
                                                MAP[StartPoint + f + 1, StartPoint + s - 1, 0] = 5;
                                                MAP[StartPoint + f + 1, StartPoint + s - 1, 2] = 1;
                                                MAP[StartPoint + f + 1, StartPoint + s - 1, 3] = Rooms[i].Neighbours[n];
                                            }
                                        }
                                    }

                                    else
                                    {
                                        if (lBH.Rooms[i].LightSwitch)
                                        {
                                            if (MAP[StartPoint + f + 1, StartPoint + s + 1, 0] != 2)
                                            {
                                                MAP[StartPoint + f + 1, StartPoint + s + 1, 0] = 5;
                                                MAP[StartPoint + f + 1, StartPoint + s + 1, 2] = 1;
                                                MAP[StartPoint + f + 1, StartPoint + s + 1, 3] = Rooms[i].Neighbours[n];
                                            }
                                            else
                                            {
                                                MAP[StartPoint + f + 1, StartPoint + s - 1, 0] = 5;
                                                MAP[StartPoint + f + 1, StartPoint + s - 1, 2] = 1;
                                                MAP[StartPoint + f + 1, StartPoint + s - 1, 3] = Rooms[i].Neighbours[n];
                                            }
                                        }
                                    }
                                }
                            }
                        }

                    }
                }
            }
        }
    }
    /// <summary>
    /// Spawns at most one enemy in the room, only when a roll from 0 to 99 exceeds chance. A type
    /// of -1 picks a random type: 2 on rolls above 75, otherwise 1. Any other value is used as
    /// given. The enemy gets a Seeker and four invisible waypoints, each one cell in from an inner
    /// corner of the room, and starts on a random one of them.
    /// </summary>
    void Create_Enemies(int room, int type, int chance)
    {
        int posx = Rooms[room].PosX;
        int posy = Rooms[room].PosY;
        int sizeX = Rooms[room].SizeX;
        int sizeY = Rooms[room].SizeY;

        // With chance 30 the spawn happens on 69 of 100 rolls; with chance 0 it fails only on a
        // roll of 0.
        if (Random.Range(0, 100) > chance)
        {
            GameObject enemy = GameObject.CreatePrimitive(PrimitiveType.Cube);
            enemy.name = "Enemy";
            enemy.transform.localScale = new Vector3(0.75f, 0.75f, 0.75f);
            enemy.gameObject.GetComponent<Renderer>().material = Material_Floor;
            enemy.GetComponent<Renderer>().material.mainTexture = Texture_Enemy;
            enemy.AddComponent<Seeker>();
            Enemy e = enemy.AddComponent<Enemy>();

            e.OwnerRoom = room;

            if (type == -1)
            {
                if (Random.Range(0, 100) > 75)
                {
                    e.EnemyType = 2;
                }
                else
                {
                    e.EnemyType = 1;
                }
            }
            else
            {
                e.EnemyType = type;
            }

            // The loop visits cells column by column, so waypoints are filled in the order (2, 2),
            // (2, sizeY - 3), (sizeX - 3, 2), (sizeX - 3, sizeY - 3). Each condition matches
            // exactly one cell, so n always reaches 4 and Enemy.Waypoints needs space for four
            // entries. In a room 5 cells wide, sizeX - 3 is also 2, so the first and third
            // waypoints coincide.
            int n = 0;
            for (int x = 0; x < sizeX; x++)
            {
                for (int y = 0; y < sizeY; y++)
                {
                    if (x == 2 && y == 2)
                    {
                        e.Waypoints[n] = GameObject.CreatePrimitive(PrimitiveType.Cube);
                        // Cell (x, y) maps to world x = StartPoint + posx + x - sizeX/2, and z is
                        // minus the same sum for y. That is the centre of the floor cube BuildMAP
                        // builds for that cell, and 0.9 matches the height used for doors and
                        // switches.
                        e.Waypoints[n].transform.position = new Vector3(StartPoint + posx + x - sizeX / 2, 0.9f, -(StartPoint + posy + y - sizeY / 2));
                        // The collider and renderer are switched off, leaving an invisible
                        // position marker.
                        e.Waypoints[n].GetComponent<Collider>().enabled = false;
                        e.Waypoints[n].GetComponent<Renderer>().enabled = false;

                        // For a tutorial enemy of type 0, the first waypoint moves to the room's
                        // centre, taken from its Shadow, so such a room needs a Shadow.
                        if (TutorialLevel && n == 0 && type == 0)
                        {
                            e.Waypoints[n].transform.position = new Vector3(Rooms[room].Shadow.transform.position.x, 0.9f, Rooms[room].Shadow.transform.position.z);
                        }

                        n++;
                    }
                    if (x == 2 && y == sizeY - 3)
                    {
                        e.Waypoints[n] = GameObject.CreatePrimitive(PrimitiveType.Cube);
                        e.Waypoints[n].transform.position = new Vector3(StartPoint + posx + x - sizeX / 2, 0.9f, -(StartPoint + posy + y - sizeY / 2));
                        e.Waypoints[n].GetComponent<Collider>().enabled = false;
                        e.Waypoints[n].GetComponent<Renderer>().enabled = false;

                        if (TutorialLevel && n == 0 && type == 0)
                        {
                            e.Waypoints[n].transform.position = new Vector3(Rooms[room].Shadow.transform.position.x, 0.9f, Rooms[room].Shadow.transform.position.z);
                        }

                        n++;
                    }
                    if (x == sizeX - 3 && y == 2)
                    {
                        e.Waypoints[n] = GameObject.CreatePrimitive(PrimitiveType.Cube);
                        e.Waypoints[n].transform.position = new Vector3(StartPoint + posx + x - sizeX / 2, 0.9f, -(StartPoint + posy + y - sizeY / 2));
                        e.Waypoints[n].GetComponent<Collider>().enabled = false;
                        e.Waypoints[n].GetComponent<Renderer>().enabled = false;

                        if (TutorialLevel && n == 0 && type == 0)
                        {
                            e.Waypoints[n].transform.position = new Vector3(Rooms[room].Shadow.transform.position.x, 0.9f, Rooms[room].Shadow.transform.position.z);
                        }

                        n++;
                    }
                    if (x == sizeX - 3 && y == sizeY - 3)
                    {
                        e.Waypoints[n] = GameObject.CreatePrimitive(PrimitiveType.Cube);
                        e.Waypoints[n].transform.position = new Vector3(StartPoint + posx + x - sizeX / 2, 0.9f, -(StartPoint + posy + y - sizeY / 2));
                        e.Waypoints[n].GetComponent<Collider>().enabled = false;
                        e.Waypoints[n].GetComponent<Renderer>().enabled = false;

                        if (TutorialLevel && n == 0 && type == 0)
                        {
                            e.Waypoints[n].transform.position = new Vector3(Rooms[room].Shadow.transform.position.x, 0.9f, Rooms[room].Shadow.transform.position.z);
                        }

                        n++;
                    }
                }
            }

            // Random.Range(0, Length) can pick any Waypoints entry. The enemy starts on that
            // marker, and CurrentWaypoint records which one.
            int rand = Random.Range(0, e.Waypoints.Length);
            e.CurrentWaypoint = rand;
            enemy.transform.position = e.Waypoints[rand].transform.position;
        }
    }
    /// <summary>
    /// Decorates one freshly stamped room in MAP. Cells on the ring one step inside the walls get
    /// wall-side props, except the four ring corners, which may get a security camera. Every other
    /// cell of the room, including its walls, is tried for debris, and cells that are not plain
    /// floor reject it. Corridors get no ring props or cameras but still get debris.
    /// </summary>
    void Create_Props(int room)
    {
        int posx = Rooms[room].PosX;
        int posy = Rooms[room].PosY;
        int sizeX = Rooms[room].SizeX;
        int sizeY = Rooms[room].SizeY;
        // Limits each room to one camera, even though four corners are tried.
        bool cameraPlaced = false;

        for (int x = 0; x < sizeX; x++)
        {
            for (int y = 0; y < sizeY; y++)
            {
                if (x == 1 || x == sizeX - 2 || y == 1 || y == sizeY - 2)
                {
                    if (!Rooms[room].Corridor)
                    {
                        if ((x == 1 && y == 1) || (x == 1 && y == sizeY - 2) || (x == sizeX - 2 && y == 1) || (x == sizeX - 2 && y == sizeY - 2))
                        {
                            // Room 0 never gets a camera. Each corner places one on 12 percent of
                            // rolls (88 to 99) until one succeeds.
                            if (room != 0)
                            {
                                if (Generate_SecurityCameras)
                                {
                                    if (!cameraPlaced)
                                    {
                                        if (Random.Range(0, 100) > 87)
                                        {
                                            MAP[StartPoint + posx + x - sizeX / 2, StartPoint + posy + y - sizeY / 2, 0] = 7;
                                            MAP[StartPoint + posx + x - sizeX / 2, StartPoint + posy + y - sizeY / 2, 3] = room;
                                            cameraPlaced = true;
                                        }
                                    }
                                    // Whether or not a camera was placed, the two ring cells
                                    // beside each corner become -1. BuildMAP still builds them as
                                    // walkable floor, but they are not 1, so later prop and debris
                                    // checks skip them. Some of these cells were visited earlier
                                    // in the loop, so a prop anchor already placed there is
                                    // replaced.
                                    if (x == 1 && y == 1)
                                    {
                                        MAP[StartPoint + posx + (x + 1) - sizeX / 2, StartPoint + posy + y - sizeY / 2, 0] = -1;
                                        MAP[StartPoint + posx + x - sizeX / 2, StartPoint + posy + (y + 1) - sizeY / 2, 0] = -1;
                                    }
                                    if (x == 1 && y == sizeY - 2)
                                    {
                                        MAP[StartPoint + posx + (x + 1) - sizeX / 2, StartPoint + posy + y - sizeY / 2, 0] = -1;
                                        MAP[StartPoint + posx + x - sizeX / 2, StartPoint + posy + (y - 1) - sizeY / 2, 0] = -1;
                                    }
                                    if (x == sizeX - 2 && y == 1)
                                    {
                                        MAP[StartPoint + posx + (x - 1) - sizeX / 2, StartPoint + posy + y - sizeY / 2, 0] = -1;
                                        MAP[StartPoint + posx + x - sizeX / 2, StartPoint + posy + (y + 1) - sizeY / 2, 0] = -1;
                                    }
                                    if (x == sizeX - 2 && y == sizeY - 2)
                                    {
                                        MAP[StartPoint + posx + (x - 1) - sizeX / 2, StartPoint + posy + y - sizeY / 2, 0] = -1;
                                        MAP[StartPoint + posx + x - sizeX / 2, StartPoint + posy + (y - 1) - sizeY / 2, 0] = -1;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // ex and ey stand in for posx and posy in every index below, so
                            // shifting them moves the prop's anchor cell.
                            int p = 1;
                            bool canGo = true;
                            int ex = posx;
                            int ey = posy;

                            if (!TutorialLevel)
                            {
                                p = Random.Range(0, Props.Length);
                                // Props set against the right wall are shifted so their extent
                                // stays inside. A wall below shifts the anchor up by the prop's
                                // depth.
                                if (MAP[StartPoint + ex + x - sizeX / 2 + 1, StartPoint + ey + y - sizeY / 2, 0] == 2)
                                {
                                    ex -= (int)Props[p].Size.x - 1;
                                }
                                if (MAP[StartPoint + ex + x - sizeX / 2, StartPoint + ey + y - sizeY / 2 + 1, 0] == 2)
                                {
                                    ey -= (int)Props[p].Size.y - 1;
                                }
                                // Every footprint cell, from the possibly shifted anchor toward +x
                                // and +y, must still be plain floor (kind 1). Walls, -1 cells and
                                // other anchors block the prop.
                                for (int u = 0; u < (int)Props[p].Size.x; u++)
                                {
                                    for (int l = 0; l < (int)Props[p].Size.y; l++)
                                    {
                                        if (MAP[StartPoint + ex + x - sizeX / 2 + u, StartPoint + ey + y - sizeY / 2 + l, 0] != 1)
                                        {
                                            canGo = false;
                                        }
                                    }
                                }
                                // A prop that fits is placed on 39 percent of rolls (61 to 99).
                                // Only the anchor cell is marked; the rest of its footprint stays
                                // 1, so later checks in this loop still see those cells as free.
                                if (canGo && (Random.Range(0, 100) > 60))
                                {
                                    MAP[StartPoint + ex + x - sizeX / 2, StartPoint + ey + y - sizeY / 2, 0] = 6;
                                    MAP[StartPoint + ex + x - sizeX / 2, StartPoint + ey + y - sizeY / 2, 2] = p;
                                }
                            }
                            else
                            {
                                // Tutorial rooms draw props only from their LevelBuildHelper list,
                                // whose entries are indices into Props. A room with an empty list
                                // gets none.
                                if (lBH.Rooms[room].Props.Length > 0)
                                {
                                    p = lBH.Rooms[room].Props[Random.Range(0, lBH.Rooms[room].Props.Length)];

                                    // rotDir records which way the adjacent wall runs: 1 when the
                                    // wall is to the left or right, 2 when it is above or below.
                                    // The checks run left, below, right, above, and the last match
                                    // wins.
                                    int rotDir = 1;
                                    if (MAP[StartPoint + ex + x - sizeX / 2 - 1, StartPoint + ey + y - sizeY / 2, 0] == 2)
                                        rotDir = 1;
                                    if (MAP[StartPoint + ex + x - sizeX / 2, StartPoint + ey + y - sizeY / 2 + 1, 0] == 2)
                                        rotDir = 2;
                                    if (MAP[StartPoint + ex + x - sizeX / 2 + 1, StartPoint + ey + y - sizeY / 2, 0] == 2)
                                        rotDir = 1;
                                    if (MAP[StartPoint + ex + x - sizeX / 2, StartPoint + ey + y - sizeY / 2 - 1, 0] == 2)
                                        rotDir = 2;

                                    // Both branches compute Size / 2 rounded down, so 3 gives 1
                                    // and 4 gives 2. ps and ps2 centre the footprint on the anchor
                                    // cell.
                                    int ps;
                                    if ((int)Props[p].Size.x % 2 == 0)
                                    {
                                        ps = (int)Props[p].Size.x / 2;
                                    }
                                    else
                                    {
                                        ps = ((int)Props[p].Size.x - 1) / 2;
                                    }

                                    int ps2;
                                    if ((int)Props[p].Size.y % 2 == 0)
                                    {
                                        ps2 = (int)Props[p].Size.y / 2;
                                    }
                                    else
                                    {
                                        ps2 = ((int)Props[p].Size.y - 1) / 2;
                                    }

                                    // For rotDir 1, the prop's length runs along y, parallel to a
                                    // side wall, so u and l swap axes. For example, a 3 by 1 prop
                                    // against a left wall (ps = 1, ps2 = 0) covers the anchor and
                                    // the cells directly above and below it.
                                    for (int u = 0; u < (int)Props[p].Size.x; u++)
                                    {
                                        for (int l = 0; l < (int)Props[p].Size.y; l++)
                                        {
                                            int gX;
                                            int gY;

                                            if (rotDir == 1)
                                            {
                                                gX = StartPoint + ex + x - sizeX / 2 + l - ps2;
                                                gY = StartPoint + ey + y - sizeY / 2 + u - ps;
                                            }

                                            else
                                            {
                                                gX = StartPoint + ex + x - sizeX / 2 + u - ps;
                                                gY = StartPoint + ey + y - sizeY / 2 + l - ps2;
                                            }

                                            // Each footprint cell must be plain floor and must not
                                            // touch a closed or open door on any side. The print
                                            // calls log which side blocked it.
                                            if (MAP[gX, gY, 0] != 1)
                                            {
                                                canGo = false;
                                            }
                                            if (MAP[gX - 1, gY, 0] == 3 || MAP[gX - 1, gY, 0] == 4)
                                            { canGo = false; print("Y1"); }
                                            if (MAP[gX + 1, gY, 0] == 3 || MAP[gX + 1, gY, 0] == 4)
                                            { canGo = false;  print("Y2"); }
                                            if (MAP[gX, gY - 1, 0] == 3 || MAP[gX, gY - 1, 0] == 4)
                                            { canGo = false;  print("Y3"); }
                                            if (MAP[gX, gY + 1, 0] == 3 || MAP[gX, gY + 1, 0] == 4)
                                            { canGo = false;  print("Y4"); }
                                        }
                                    }
                                    // Placement then succeeds on 59 percent of rolls (41 to 99).
                                    // Unlike the random branch, the whole footprint is claimed:
                                    // the centre cell becomes the anchor (kind 6, with the prop
                                    // index in layer 2) and the rest becomes -1, so later props
                                    // and debris cannot overlap it.
                                    if (canGo && (Random.Range(0, 100) > 40))
                                    {
                                        for (int u = 0; u < (int)Props[p].Size.x; u++)
                                        {
                                            for (int l = 0; l < (int)Props[p].Size.y; l++)
                                            {
                                                if (rotDir == 1)
                                                {
                                                    if (u == ps && l == ps2)
                                                    {
                                                        MAP[StartPoint + ex + x - sizeX / 2, StartPoint + ey + y - sizeY / 2, 0] = 6;
                                                        MAP[StartPoint + ex + x - sizeX / 2, StartPoint + ey + y - sizeY / 2, 2] = p;
                                                    }
                                                    else
                                                    {
                                                        MAP[StartPoint + ex + x - sizeX / 2 + l - ps2, StartPoint + ey + y - sizeY / 2 + u - ps, 0] = -1;
                                                    }
                                                }

                                                else
                                                {
                                                    if (u == ps && l == ps2)
                                                    {
                                                        MAP[StartPoint + ex + x - sizeX / 2, StartPoint + ey + y - sizeY / 2, 0] = 6;
                                                        MAP[StartPoint + ex + x - sizeX / 2, StartPoint + ey + y - sizeY / 2, 2] = p;
                                                    }
                                                    else
                                                    {
                                                        MAP[StartPoint + ex + x - sizeX / 2 + u - ps, StartPoint + ey + y - sizeY / 2 + l - ps2, 0] = -1;
                                                    }
                                                }
                                            }
                                        }
                                    }

                                }
                            }
                        }
                    }
                }
                else
                {
                    // Cells off the ring are tried for debris. The footprint test rejects the
                    // room's own walls and any cell that is not plain floor.
                    if (x > 1 || x < sizeX - 2 || y > 1 || y < sizeY - 2)
                    {
                        int p = Random.Range(0, Debris.Length);
                        bool canGo = true;
                        // A debris footprint extends from the anchor toward +x and +y. BuildMAP
                        // shifts the object by half its extra size in the same directions so it
                        // lies over those cells.
                        for (int u = 0; u < (int)Debris[p].Size.x; u++)
                        {
                            for (int l = 0; l < (int)Debris[p].Size.y; l++)
                            {
                                if (MAP[StartPoint + posx + x - sizeX / 2 + u, StartPoint + posy + y - sizeY / 2 + l, 0] != 1)
                                {
                                    canGo = false;
                                }
                            }
                        }
                        // Debris is placed on 14 percent of cells that fit (rolls 86 to 99). As
                        // with random props, only the anchor cell is marked.
                        if (canGo && (Random.Range(0, 100) > 85))
                        {
                            MAP[StartPoint + posx + x - sizeX / 2, StartPoint + posy + y - sizeY / 2, 0] = 8;
                            MAP[StartPoint + posx + x - sizeX / 2, StartPoint + posy + y - sizeY / 2, 2] = p;
                        }
                    }
                }
            }
        }
    }
    #endregion

    #region MAP Instantiation
    /// <summary>
    /// Places one unit floor cube centred at (x, 0, -y) with the given texture. About one cube in
    /// five (rolls 0 to 19) gets its colour nudged by up to 0.05 per channel. Walkable cubes go on
    /// layer 8, which is the only difference between walkable and blocked floor here.
    /// </summary>
    void BuildFloor(int x, int y, Texture2D floor, bool walkable)
    {
        GameObject f = GameObject.CreatePrimitive(PrimitiveType.Cube);
        f.GetComponent<Renderer>().material = Material_Floor;
        f.GetComponent<Renderer>().material.mainTexture = floor;
        f.name = "Floor";
        f.transform.position = new Vector3(x, 0, -y);
        if (Random.Range(0, 100) < 20)
        {
            f.GetComponent<Renderer>().material.color += new Color(Random.Range(-0.05f, 0.05f), Random.Range(-0.05f, 0.05f), Random.Range(-0.05f, 0.05f));
        }
        if (walkable)
        {
            f.gameObject.layer = 8;
        }
    }
    /// <summary>
    /// Works like the Texture2D overload, but looks the texture up by index in Textures_Floor, as
    /// stored in MAP layer 1.
    /// </summary>
    void BuildFloor(int x, int y, int floor, bool walkable)
    {
        GameObject f = GameObject.CreatePrimitive(PrimitiveType.Cube);
        f.GetComponent<Renderer>().material = Material_Floor;
        f.GetComponent<Renderer>().material.mainTexture = Textures_Floor[floor];
        f.name = "Floor";
        f.transform.position = new Vector3(x, 0, -y);
        if (Random.Range(0, 100) < 20)
        {
            f.GetComponent<Renderer>().material.color += new Color(Random.Range(-0.05f, 0.05f), Random.Range(-0.05f, 0.05f), Random.Range(-0.05f, 0.05f));
        }
        if (walkable)
        {
            f.gameObject.layer = 8;
        }
    }
    /// <summary>
    /// Turns every non-empty MAP cell into GameObjects in one pass, column by column, each placed
    /// at world (sx, height, -sy). Kinds 1 and -1 become floor cubes; every other kind becomes its
    /// wall, door, switch, prop, camera or debris object plus the floor under it. Finally the main
    /// camera and the player are moved over room 0 and StartPosition is recorded.
    /// </summary>
    void BuildMAP()
    {
        for (int sx = 0; sx < SizeX; sx++)
        {
            for (int sy = 0; sy < SizeY; sy++)
            {
                if (MAP[sx, sy, 0] != 0)
                {
                    #region Floor
                    // Cells marked -1 only kept props away during generation; here they become
                    // ordinary walkable floor.
                    if (MAP[sx, sy, 0] == 1 || MAP[sx, sy, 0] == -1)
                    {
                        BuildFloor(sx, sy, MAP[sx, sy, 1], true);
                    }
                    #endregion

                    #region Wall
                    if (MAP[sx, sy, 0] == 2)
                    {
                        GameObject w = GameObject.CreatePrimitive(PrimitiveType.Cube);
                        w.GetComponent<Renderer>().material = Material_Transparent;
                        // Straight walls use Textures_Wall[0], turned -90 degrees on side columns,
                        // and corners use Textures_Wall[1]. The neighbour tests below can override
                        // either choice.
                        if (MAP[sx, sy, 2] == 1 || MAP[sx, sy, 2] == 2)
                        {
                            w.GetComponent<Renderer>().material.mainTexture = Textures_Wall[0];
                            if (MAP[sx, sy, 2] == 1)
                            {
                                w.transform.rotation = Quaternion.Euler(0, -90, 0);
                            }
                        }
                        if (MAP[sx, sy, 2] == 3)
                        {
                            w.GetComponent<Renderer>().material.mainTexture = Textures_Wall[1];
                        }
                        // A wall with walls to its left, above and below, whose left neighbour
                        // belongs to a top or bottom row or is a corner, is a junction. It takes
                        // Textures_Wall[2] and keeps any rotation set above.
                        if (MAP[sx - 1, sy, 0] == 2 && MAP[sx, sy + 1, 0] == 2 && MAP[sx, sy - 1, 0] == 2)
                        {
                            if (MAP[sx - 1, sy, 2] == 2 || MAP[sx - 1, sy, 2] == 3)
                            {
                                w.GetComponent<Renderer>().material.mainTexture = Textures_Wall[2];
                            }
                        }
                        // This is the same junction rule along the other axis: walls left, right
                        // and above, with the cell above belonging to a side column or being a
                        // corner. Its rotation resets to 0.
                        if (MAP[sx, sy - 1, 0] == 2 && MAP[sx - 1, sy, 0] == 2 && MAP[sx + 1, sy, 0] == 2)
                        {
                            if (MAP[sx, sy - 1, 2] == 1 || MAP[sx, sy - 1, 2] == 3)
                            {
                                w.GetComponent<Renderer>().material.mainTexture = Textures_Wall[2];
                                w.transform.rotation = Quaternion.Euler(0, 0, 0);
                            }
                        }
                        // A wall with walls on all four sides is a cross junction and takes
                        // Textures_Wall[3], after the tests above.
                        if (MAP[sx, sy - 1, 0] == 2 && MAP[sx, sy + 1, 0] == 2 && MAP[sx - 1, sy, 0] == 2 && MAP[sx + 1, sy, 0] == 2)
                        {
                            w.GetComponent<Renderer>().material.mainTexture = Textures_Wall[3];
                        }
                        w.name = "Wall";
                        // Walls are 2.5 units tall and centred at y = 1. The floor cube under them
                        // is built non-walkable with Texture_WallFloor.
                        w.transform.localScale = new Vector3(1f, 2.5f, 1);
                        w.transform.position = new Vector3(sx, 1, -sy);
                        BuildFloor(sx, sy, Texture_WallFloor, false);
                    }
                    #endregion

                    #region Door
                    if (MAP[sx, sy, 0] == 3)
                    {
                        GameObject d = GameObject.CreatePrimitive(PrimitiveType.Cube);
                        d.name = "Door";
                        d.transform.position = new Vector3(sx, 0.9f, -sy);
                        d.GetComponent<Renderer>().material = Material_Transparent;
                        // A wall above the door means the wall line runs along MAP y, so the door
                        // is turned -90 degrees to lie in it. Either way its collider is thinned
                        // to 0.15 deep.
                        if (MAP[sx, sy - 1, 0] == 2)
                        {
                            d.transform.rotation = Quaternion.Euler(0, -90, 0);
                            d.GetComponent<BoxCollider>().size = new Vector3(1, 1, 0.15f);
                        }
                        else
                        {
                            d.GetComponent<BoxCollider>().size = new Vector3(1, 1, 0.15f);
                        }
                        World_Door w = d.AddComponent<World_Door>();
                        // Closed doors start with State false. Each door gets the shared pair of
                        // textures and takes its owner index from MAP layer 3.
                        w.State = false;
                        w.Texture_Open = Texture_DoorOpen;
                        w.Texture_Closed = Texture_DoorClosed;
                        w.OwnerRoom = MAP[sx, sy, 3];

                        BuildFloor(sx, sy, MAP[sx, sy, 1], true);
                    }
                    #endregion

                    #region SecondaryDoor
                    // An open door is built like a closed one, but its BoxCollider keeps the
                    // cube's default unit size and its State starts true.
                    if (MAP[sx, sy, 0] == 4)
                    {
                        GameObject d = GameObject.CreatePrimitive(PrimitiveType.Cube);
                        d.name = "Door";
                        d.transform.position = new Vector3(sx, 0.9f, -sy);
                        d.GetComponent<Renderer>().material = Material_Transparent;
                        if (MAP[sx, sy - 1, 0] == 2)
                        {
                            d.transform.rotation = Quaternion.Euler(0, -90, 0);
                        }
                        World_Door w = d.AddComponent<World_Door>();
                        w.State = true;
                        w.Texture_Open = Texture_DoorOpen;
                        w.Texture_Closed = Texture_DoorClosed;
                        w.OwnerRoom = MAP[sx, sy, 3];

                        BuildFloor(sx, sy, MAP[sx, sy, 1], true);
                    }
                    #endregion

                    #region LightSwitch
                    if (MAP[sx, sy, 0] == 5)
                    {
                        // Layer 3 is used directly as an index into Rooms, and the switch object
                        // is stored on that room, replacing any switch stored there before.
                        Rooms[MAP[sx, sy, 3]].LightSwitch = GameObject.CreatePrimitive(PrimitiveType.Cube);
                        Rooms[MAP[sx, sy, 3]].LightSwitch.name = "LightSwitch";
                        Rooms[MAP[sx, sy, 3]].LightSwitch.gameObject.GetComponent<Renderer>().material = Material_Floor;
                        // Layer 2 = 1 comes from doors in side walls: the switch is pushed 0.375
                        // toward -x, against that wall, and made thin in x. Any other value pushes
                        // it 0.375 toward +z, against a top wall.
                        if (MAP[sx, sy, 2] == 1)
                        {
                            Rooms[MAP[sx, sy, 3]].LightSwitch.transform.position = new Vector3(sx - 0.375f, 0.9f, -sy);
                            Rooms[MAP[sx, sy, 3]].LightSwitch.transform.localScale = new Vector3(0.25f, 0.25f, 0.5f);
                        }
                        else
                        {
                            Rooms[MAP[sx, sy, 3]].LightSwitch.transform.position = new Vector3(sx, 0.9f, -sy + 0.375f);
                            Rooms[MAP[sx, sy, 3]].LightSwitch.transform.localScale = new Vector3(0.5f, 0.25f, 0.25f);
                        }

                        Rooms[MAP[sx, sy, 3]].LightSwitch.GetComponent<Renderer>().material.color = Color.yellow;
                        World_LightSwitch l = Rooms[MAP[sx, sy, 3]].LightSwitch.AddComponent<World_LightSwitch>();
                        l.OwnerRoom = MAP[sx, sy, 3];
                        // The switch starts in the opposite state to the room's light, so a lit
                        // room's switch starts false.
                        l.State = !Rooms[MAP[sx, sy, 3]].LightOn;

                        BuildFloor(sx, sy, MAP[sx, sy, 1], true);
                    }
                    #endregion

                    #region Prop
                    // A prop is turned away from an adjacent wall: a wall at -x gives 90 degrees,
                    // +x gives 270, +y gives 0 and -y gives 180. When two walls touch the cell,
                    // the last test wins. rotDir records which axis that wall runs along, or 0 if
                    // there is none.
                    if (MAP[sx, sy, 0] == 6)
                    {
                        GameObject p = GameObject.CreatePrimitive(PrimitiveType.Cube);
                        p.name = "Prop";
                        int rotDir = 0;
                        bool nextTo = false;

                        if (MAP[sx - 1, sy, 0] == 2)
                        {
                            p.transform.rotation = Quaternion.Euler(0, 90, 0);
                            rotDir = 1;
                        }
                        if (MAP[sx + 1, sy, 0] == 2)
                        {
                            p.transform.rotation = Quaternion.Euler(0, 270, 0);
                            rotDir = 1;
                        }
                        if (MAP[sx, sy + 1, 0] == 2)
                        {
                            p.transform.rotation = Quaternion.Euler(0, 0, 0);
                            rotDir = 2;
                        }
                        if (MAP[sx, sy - 1, 0] == 2)
                        {
                            p.transform.rotation = Quaternion.Euler(0, 180, 0);
                            rotDir = 2;
                        }

                        // A prop with an even Size.x has no centre cell, so it is shifted by
                        // (Size.x - 1) / 2, half a cell for size 2, along the wall: toward -x for
                        // a top or bottom wall, toward +z for a side wall or no wall. This matches
                        // the tutorial footprint, which runs from -ps to ps - 1 around the anchor.
                        float px = 0;
                        float pz = 0;
                        if (rotDir == 2)
                        {
                            if (Props[MAP[sx, sy, 2]].Size.x % 2 == 0)
                            {
                                px = (Props[MAP[sx, sy, 2]].Size.x - 1) / 2;
                            }
                        }
                        else
                        {
                            if (Props[MAP[sx, sy, 2]].Size.x % 2 == 0)
                            {
                                pz = (Props[MAP[sx, sy, 2]].Size.x - 1) / 2;
                            }
                        }

                        p.transform.position = new Vector3(sx - px, Props[MAP[sx, sy, 2]].Height, -sy + pz);

                        // The width and depth multiply the prop's per-cell Scale by its Size in
                        // cells. Cube height is fixed at 1, and Height sets the y position.
                        p.transform.localScale = new Vector3(Props[MAP[sx, sy, 2]].Scale.x * Props[MAP[sx, sy, 2]].Size.x, 1, Props[MAP[sx, sy, 2]].Scale.y * Props[MAP[sx, sy, 2]].Size.y);
                        p.GetComponent<Renderer>().material = Material_Transparent;
                        p.GetComponent<Collider>().enabled = Props[MAP[sx, sy, 2]].Col;
                        p.GetComponent<Renderer>().material.mainTexture = Props[MAP[sx, sy, 2]].Tex;

                        // Props with an index above 4 may drift by up to 0.45 units; the others by
                        // up to 0.1.
                        if (Props[MAP[sx, sy, 2]].ExtraPosition)
                        {
                            if (MAP[sx, sy, 2] > 4)
                            {
                                p.transform.position += new Vector3(Random.Range(-0.45f, 0.45f), 0, Random.Range(-0.45f, 0.45f));
                            }
                            else
                            {
                                p.transform.position += new Vector3(Random.Range(-0.1f, 0.1f), 0, Random.Range(-0.1f, 0.1f));
                            }
                        }
                        if (Props[MAP[sx, sy, 2]].ExtraRotation)
                        {
                            // ExtraRotation replaces the wall-facing rotation with a random
                            // whole-degree yaw from 0 to 179.
                            p.transform.rotation = Quaternion.Euler(0, Random.Range(0, 180), 0);
                        }
                        if (Props[MAP[sx, sy, 2]].Lootable)
                        {
                            p.AddComponent<World_Lootable>();
                        }
                        if (Props[MAP[sx, sy, 2]].HideSpot)
                        {
                            p.AddComponent<World_HideSpot>();
                        }

                        // Doors are cut after props, so this is where a prop that ended up beside
                        // a closed or open door (kind 3 or 4) is removed: the object is destroyed,
                        // the cell reverts to floor, and nextTo makes its floor walkable. A prop
                        // that stays leaves its floor off the walkable layer.
                        if (MAP[sx - 1, sy, 0] > 2 && MAP[sx - 1, sy, 0] < 5)
                        {
                            Destroy(p);
                            MAP[sx, sy, 0] = 1;
                            nextTo = true;
                        }
                        if (MAP[sx + 1, sy, 0] > 2 && MAP[sx + 1, sy, 0] < 5)
                        {
                            Destroy(p);
                            MAP[sx, sy, 0] = 1;
                            nextTo = true;
                        }
                        if (MAP[sx, sy + 1, 0] > 2 && MAP[sx, sy + 1, 0] < 5)
                        {
                            Destroy(p);
                            MAP[sx, sy, 0] = 1;
                            nextTo = true;
                        }
                        if (MAP[sx, sy - 1, 0] > 2 && MAP[sx, sy - 1, 0] < 5)
                        {
                            Destroy(p);
                            MAP[sx, sy, 0] = 1;
                            nextTo = true;
                        }

                        BuildFloor(sx, sy, MAP[sx, sy, 1], nextTo);
                    }
                    #endregion

                    #region Security Camera
                    // The security camera is built at door height and takes its owning room from
                    // layer 3, which Create_Props set to the room itself. It is turned -90 degrees
                    // when the cell above it is wall.
                    if (MAP[sx, sy, 0] == 7)
                    {
                        GameObject c = GameObject.CreatePrimitive(PrimitiveType.Cube);
                        c.name = "Security Camera";
                        c.transform.position = new Vector3(sx, 0.9f, -sy);
                        c.transform.localScale = new Vector3(0.25f, 0.45f, 0.45f);
                        c.GetComponent<Renderer>().material = Material_Transparent;

                        World_SecurityCamera w = c.AddComponent<World_SecurityCamera>();
                        w.OwnerRoom = MAP[sx, sy, 3];

                        if (MAP[sx, sy - 1, 0] == 2)
                        {
                            c.transform.rotation = Quaternion.Euler(0, -90, 0);
                        }
                        BuildFloor(sx, sy, MAP[sx, sy, 1], true);
                    }
                    #endregion

                    #region Debris
                    if (MAP[sx, sy, 0] == 8)
                    {
                        GameObject d = GameObject.CreatePrimitive(PrimitiveType.Cube);
                        d.name = "Debris";
                        float px = 0;
                        float pz = 0;

                        // Debris is shifted by half its extra size toward +x and -z, over the
                        // footprint that Create_Props checked toward +x and +y. A 2 by 1 piece
                        // moves 0.5 along x.
                        px = (Debris[MAP[sx, sy, 2]].Size.x - 1) / 2;
                        pz = (Debris[MAP[sx, sy, 2]].Size.y - 1) / 2;

                        d.transform.position = new Vector3(sx + px, Debris[MAP[sx, sy, 2]].Height, -sy - pz);

                        d.transform.localScale = new Vector3(Debris[MAP[sx, sy, 2]].Scale.x * Debris[MAP[sx, sy, 2]].Size.x, 1, Debris[MAP[sx, sy, 2]].Scale.y * Debris[MAP[sx, sy, 2]].Size.y);
                        d.GetComponent<Renderer>().material = Material_Transparent;
                        d.GetComponent<Collider>().enabled = Debris[MAP[sx, sy, 2]].Col;
                        d.GetComponent<Renderer>().material.mainTexture = Debris[MAP[sx, sy, 2]].Tex;

                        // Debris is turned away from an adjacent wall in the same way as props,
                        // but ExtraRotation below can replace that.
                        if (MAP[sx - 1, sy, 0] == 2)
                        {
                            d.transform.rotation = Quaternion.Euler(0, 90, 0);
                        }
                        if (MAP[sx + 1, sy, 0] == 2)
                        {
                            d.transform.rotation = Quaternion.Euler(0, 270, 0);
                        }
                        if (MAP[sx, sy + 1, 0] == 2)
                        {
                            d.transform.rotation = Quaternion.Euler(0, 0, 0);
                        }
                        if (MAP[sx, sy - 1, 0] == 2)
                        {
                            d.transform.rotation = Quaternion.Euler(0, 180, 0);
                        }

                        if (Debris[MAP[sx, sy, 2]].ExtraPosition)
                        {
                            if (MAP[sx, sy, 2] > 4)
                            {
                                d.transform.position += new Vector3(Random.Range(-0.45f, 0.45f), 0, Random.Range(-0.45f, 0.45f));
                            }
                            else
                            {
                                d.transform.position += new Vector3(Random.Range(-0.1f, 0.1f), 0, Random.Range(-0.1f, 0.1f));
                            }
                        }
                        if (Debris[MAP[sx, sy, 2]].ExtraRotation)
                        {
                            d.transform.rotation = Quaternion.Euler(0, Random.Range(0, 180), 0);
                        }
                        BuildFloor(sx, sy, MAP[sx, sy, 1], true);
                    }
                    #endregion

                }
            }
        }

        // The camera and player go to room 0's PosX/PosY. For an even size, that point is half a
        // cell off the interior centre the shadow uses. The player's own height is kept.
        Camera.main.transform.position = new Vector3(StartPoint + Rooms[0].PosX, 6, -(StartPoint + Rooms[0].PosY));
        PlayerObject.transform.position = new Vector3(StartPoint + Rooms[0].PosX, PlayerObject.transform.position.y, -(StartPoint + Rooms[0].PosY));
        StartPosition = PlayerObject.transform.position;
    }
    #endregion

    /// <summary>
    /// Returns the index of the room whose interior contains the world point (x, y), where y is a
    /// world z value, or -1 if none does. The bounds are strict and sit one cell inside half the
    /// size: with StartPoint 0, PosX 20 and SizeX 10, x must lie strictly between 16 and 24. The
    /// loop does not stop at a match, so where rooms overlap the highest index wins. Side rooms are
    /// not in Rooms and never match.
    /// </summary>
    public int ObjectInside(float x, float y)
    {
        int n = 0;
        int ret = -1;
        for (n = 0; n < Rooms.Length; n++)
        {
            // The y tests are negated because world z is minus the MAP row. With StartPoint 0, a
            // room at PosY 30 with SizeY 10 accepts y strictly between -34 and -26.
            if (x > StartPoint + Rooms[n].PosX - (Rooms[n].SizeX / 2) + 1 && x < StartPoint + Rooms[n].PosX + (Rooms[n].SizeX / 2) - 1 && y < -(StartPoint + Rooms[n].PosY - (Rooms[n].SizeY / 2) + 1) && y > -(StartPoint + Rooms[n].PosY + (Rooms[n].SizeY / 2) - 1))
            {
                ret = n;
            }
        }

        return ret;
    }

    /// <summary>
    /// Reloads the current scene synchronously and discards the generated level. The next Start and
    /// first Update build a new one.
    /// </summary>
    public void Reset()
    {
        Application.LoadLevel(Application.loadedLevel);
    }
}
