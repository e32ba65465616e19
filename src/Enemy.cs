/*
 * Drives one guard each frame. It tracks which room it stands in, and while that room is lit it
 * follows the behaviour set by EnemyType: 0 holds at the first waypoint, 1 wanders between random
 * waypoints, and 2 shuttles between the rooms on either side of OwnerRoom. A dark room instead
 * sends it toward that room's light switch when there is one. Longer moves go through MoveOnPath,
 * which asks the Seeker for a route and walks the path that OnPathComplete stores; clearing path
 * forces a new request. A view cone plus line of sight decides when the guard starts KillPlayer,
 * and a dead guard becomes a body the player can drag and other guards can spot.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Pathfinding;

public class Enemy : MonoBehaviour
{
    public int MaxHP;
    public int CurrentHP;
    /// <summary>
    /// OwnerRoom indexes gM.Rooms, and Start reads OwnerRoom - 1 and OwnerRoom + 1, so it must be
    /// at least 1 and must have a room after it.
    /// </summary>
    public int OwnerRoom = 0;
    /// <summary>
    /// Index of the room last found to contain the guard; it keeps its old value while ObjectInside
    /// reports -1.
    /// </summary>
    public int RoomInside = 0;
    /// <summary>
    /// Index into Waypoints for EnemyType 1, drawn again at random after each pause.
    /// </summary>
    public int CurrentWaypoint;
    /// <summary>
    /// Chooses roomPos[0] or roomPos[1] as the EnemyType 2 patrol target.
    /// </summary>
    public int CurrentRoom = 0;

    public float Speed = 1.25f;
    public GameObject[] Waypoints = new GameObject[4];

    public bool Alarmed = false;
    /// <summary>
    /// While false, types 1 and 2 stop moving and turn toward the player; it is cleared on sighting
    /// and restored once sight is lost, unless Intrerupted is set.
    /// </summary>
    public bool Normal = true;
    public bool Alive = true;
    /// <summary>
    /// Makes the path reset on entering a dark room happen once instead of every frame.
    /// </summary>
    bool Nullify = false;
    public bool Intrerupted = false;
    public bool Dragged = false;
    public int EnemyType = 1;

    GameObject PlayerObject;
    Player_Actions pA;
    GameMap gM;

    /// <summary>
    /// Purpose tag of the last MoveOnPath request; a different tag discards the current path.
    /// </summary>
    string LastID = " ";
    float speed;
    /// <summary>
    /// Random pause of 1 to 4.5 seconds, re-rolled each frame of a final approach and counted down
    /// by timer once the guard stands on the target.
    /// </summary>
    float stayTime;
    float timer;
    RaycastHit hit;
    Seeker s;
    Path path;
    /// <summary>
    /// Next corner in path.vectorPath; this is separate from the public CurrentWaypoint.
    /// </summary>
    int currentWaypoint;

    /// <summary>
    /// EnemyType 2 patrol points, the origins of the rooms before and after OwnerRoom.
    /// </summary>
    public Vector3[] roomPos;

    void Start()
    {
        PlayerObject = GameObject.Find("Player");
        pA = PlayerObject.GetComponent<Player_Actions>();
        gM = GameObject.Find("GameMap").GetComponent<GameMap>();
        s = gameObject.GetComponent<Seeker>();

        CurrentRoom = 0;
        CurrentHP = MaxHP;

        roomPos = new Vector3[2];
        // Map PosX becomes world x and PosY becomes negated world z, both shifted by StartPoint,
        // with y at the 0.9 height MoveOnPath also uses; for example, StartPoint 2, PosX 5 and
        // PosY 3 give (7, 0.9, -5).
        roomPos[0] = new Vector3(gM.StartPoint + gM.Rooms[OwnerRoom - 1].PosX, 0.9f, -(gM.StartPoint + gM.Rooms[OwnerRoom - 1].PosY));
        roomPos[1] = new Vector3(gM.StartPoint + gM.Rooms[OwnerRoom + 1].PosX, 0.9f, -(gM.StartPoint + gM.Rooms[OwnerRoom + 1].PosY));

        RoomInside = OwnerRoom;
    }

    void Update()
    {

        // ObjectInside returns -1 outside every room, and then RoomInside keeps its last value, so
        // -1 is never used as an index below.
        if (gM.ObjectInside(transform.position.x, transform.position.z) != -1)
        {
            RoomInside = gM.ObjectInside(transform.position.x, transform.position.z);
        }

        if (Alarmed)
        {
            // Nothing in this class clears Alarmed. Once it is set, speed goes from 1.25 to 2.55
            // and a wandering type 1 guard becomes a type 2 patroller, while type 0 is unaffected.
            Speed = 2.55f;
            if (EnemyType == 1)
            {
                EnemyType = 2;
            }
        }
        if (Alive)
        {
            if (gM.Rooms[RoomInside].LightOn == true)
            {
                Nullify = false;

                if (EnemyType == 0)
                {
                    if (transform.position != Waypoints[0].transform.position)
                    {
                        // Within 0.5 units the guard steps straight at the point instead of
                        // following the path, so it ends exactly on it and the position check
                        // above turns false.
                        if (Vector3.Distance(transform.position, Waypoints[0].transform.position) < 0.5f)
                        {
                            Vector3 newDir = Vector3.RotateTowards(transform.forward, Waypoints[0].transform.position - transform.position, Time.deltaTime * 7.5f, 0f);
                            transform.rotation = Quaternion.LookRotation(newDir);
                            transform.position = Vector3.MoveTowards(transform.position, Waypoints[0].transform.position, Time.deltaTime * Speed);
                        }
                        else
                        {
                            MoveOnPath(Waypoints[0].transform.position, "Room");
                        }
                    }
                    else
                    {
                        // A settled type 0 guard faces a point built from two rooms' shadow
                        // positions.
                        transform.LookAt(new Vector3(gM.Rooms[OwnerRoom + 1].Shadow.transform.position.x, 0.5f, gM.Rooms[gM.Rooms.Length - 2].Shadow.transform.position.z));

                    }
                }
                if (EnemyType == 1)
                {
                    if (transform.position != Waypoints[CurrentWaypoint].transform.position)
                    {
                        if (Normal)
                        {
                            // Each frame of the final approach resets timer, so the pause only
                            // starts counting once the guard stands on the waypoint.
                            if (Vector3.Distance(transform.position, Waypoints[CurrentWaypoint].transform.position) < 0.5f)
                            {
                                Vector3 newDir = Vector3.RotateTowards(transform.forward, Waypoints[CurrentWaypoint].transform.position - transform.position, Time.deltaTime * 7.5f, 0f);
                                transform.rotation = Quaternion.LookRotation(newDir);
                                transform.position = Vector3.MoveTowards(transform.position, Waypoints[CurrentWaypoint].transform.position, Time.deltaTime * Speed);
                                stayTime = Random.Range(1, 4.5f);
                                timer = stayTime;
                            }
                            else
                            {
                                MoveOnPath(Waypoints[CurrentWaypoint].transform.position, "Room");
                            }
                        }
                        else
                        {
                            Vector3 newDir = Vector3.RotateTowards(transform.forward, PlayerObject.transform.position - transform.position, Time.deltaTime * 5, 0f);
                            transform.rotation = Quaternion.LookRotation(newDir);
                        }
                    }
                    else
                    {
                        if (timer <= 0)
                        {
                            // Integer Random.Range excludes the upper bound, so four waypoints
                            // give 0 to 3. If the current waypoint is drawn again, the guard is
                            // already on it with timer at or below zero, so the next frame draws
                            // again.
                            CurrentWaypoint = Random.Range(0, Waypoints.Length);
                            // Dropping the path makes the next MoveOnPath call request a route to
                            // the new target.
                            path = null;
                            speed = 0;
                        }
                        else
                        {
                            timer -= Time.deltaTime;
                        }
                    }
                }
                if (EnemyType == 2)
                {
                    if (transform.position != roomPos[CurrentRoom])
                    {
                        if (Normal)
                        {
                            // Final direct step starts at 0.25 units here, tighter than the 0.5
                            // used for waypoints.
                            if (Vector3.Distance(transform.position, roomPos[CurrentRoom]) < 0.25f)
                            {
                                Vector3 newDir = Vector3.RotateTowards(transform.forward, roomPos[CurrentRoom] - transform.position, Time.deltaTime * 7.5f, 0f);
                                transform.rotation = Quaternion.LookRotation(newDir);
                                transform.position = Vector3.MoveTowards(transform.position, roomPos[CurrentRoom], Time.deltaTime * Speed);
                                stayTime = Random.Range(1, 4.5f);
                                timer = stayTime;
                            }
                            else
                            {
                                // When a collider within 1 unit straight ahead carries World_Door,
                                // OpenDoor is started and the guard does not move that frame.
                                if (Physics.Raycast(transform.position, transform.forward, out hit, 1))
                                {
                                    World_Door wd = hit.collider.gameObject.GetComponent<World_Door>();
                                    if (wd)
                                    {
                                        StartCoroutine(OpenDoor(wd));
                                    }
                                    else
                                    {
                                        MoveOnPath(roomPos[CurrentRoom], "Patrol");
                                    }
                                }
                                else
                                {
                                    MoveOnPath(roomPos[CurrentRoom], "Patrol");
                                }
                            }
                        }
                        else
                        {
                            Vector3 newDir = Vector3.RotateTowards(transform.forward, PlayerObject.transform.position - transform.position, Time.deltaTime * 5, 0f);
                            transform.rotation = Quaternion.LookRotation(newDir);
                        }
                    }
                    else
                    {
                        if (timer <= 0)
                        {
                            // Flips between the two rooms and sets RoomInside to the target room
                            // right away, ahead of ObjectInside.
                            if (CurrentRoom == 0)
                            {
                                CurrentRoom = 1;
                                RoomInside = OwnerRoom + 1;
                            }
                            else
                            {
                                CurrentRoom = 0;
                                RoomInside = OwnerRoom - 1;
                            }
                            path = null;
                            speed = 0;
                        }
                        else
                        {
                            timer -= Time.deltaTime;
                        }
                    }
                }
            }
            else
            {
                // On the first dark frame the old route is dropped so MoveOnPath plans toward the
                // switch; Nullify is cleared again once the light is on.
                if (!Nullify)
                {
                    path = null;
                    Nullify = true;
                }
                if (Normal)
                {
                    // In a room without a LightSwitch, a guard in this state does not move.
                    if (gM.Rooms[RoomInside].LightSwitch != null)
                    {
                        // Beyond 0.8 units the guard walks to the switch; closer, it starts
                        // SwitchLightOn.
                        if (Vector3.Distance(transform.position, gM.Rooms[RoomInside].LightSwitch.transform.position) > .8f)
                        {
                            MoveOnPath(gM.Rooms[RoomInside].LightSwitch.transform.position, "SwitchLight");
                        }
                        else
                        {
                            StartCoroutine("SwitchLightOn");
                        }
                    }
                }
                else
                {
                    transform.LookAt(PlayerObject.transform.position);
                }
            }

            // View cone: a dot product above 0.35 between forward and the unit direction to the
            // player means within about 69.5 degrees of forward, so the cone is about 139 degrees
            // wide.
            Vector3 relativePlayerPosition = (PlayerObject.transform.position - transform.position).normalized;

            if (Vector3.Dot(relativePlayerPosition, transform.forward) > .35f)
            {
                // Linecast reports the first collider on the segment, so anything between guard
                // and player blocks detection.
                if (Physics.Linecast(transform.position, PlayerObject.transform.position, out hit))
                {
                    if (hit.collider.gameObject.tag == "Player")
                    {
                        // Sight range is 5.5 by default, 7 when alarmed, and 1 whenever OwnerRoom
                        // is dark; the dark check runs last, so it wins over the alarm.
                        float d = 5.5f;

                        if (Alarmed)
                        {
                            d = 7f;
                        }
                        if (!gM.Rooms[OwnerRoom].LightOn)
                        {
                            d = 1;
                        }

                        if (Vector3.Distance(transform.position, PlayerObject.transform.position) < d)
                        {
                            transform.GetComponent<Renderer>().material.color = Color.blue;
                            // KillPlayer waits and rechecks line of sight before acting; meanwhile
                            // Normal false keeps the guard turned toward the player.
                            StartCoroutine("KillPlayer");
                            Normal = false;
                        }
                    }
                    else
                    {
                        // The player is in the cone but blocked from view, so the colour shows
                        // alarm state and patrol resumes unless Intrerupted is set.
                        if (!Alarmed)
                        {
                            transform.GetComponent<Renderer>().material.color = Color.red;
                        }
                        else
                        {
                            transform.GetComponent<Renderer>().material.color = Color.cyan;
                        }

                        if (!Intrerupted)
                        {
                            Normal = true;
                        }
                    }
                }
            }
            else
            {
                // From outside the guard's cone, a player within 0.95 units kills it on release of
                // E or joystick button 0; lowering by 0.35 drops the body.
                if (Vector3.Distance(transform.position, PlayerObject.transform.position) < .95f)
                {
                    if (Input.GetKeyUp(KeyCode.E) || Input.GetKeyUp(KeyCode.JoystickButton0))
                    {
                        Alive = false;
                        transform.position = transform.position - new Vector3(0, 0.35f, 0);
                    }
                }

                if (!Alarmed)
                {
                    transform.GetComponent<Renderer>().material.color = Color.yellow;
                }
                else
                {
                    transform.GetComponent<Renderer>().material.color = Color.green;
                }
                if (!Intrerupted)
                {
                    Normal = true;
                }
            }
            // Unalarmed guards scan for bodies in a narrower cone, a dot above 0.55 or about 57
            // degrees off forward; any body in clear sight alarms them and clears the path.
            if (Alarmed == false)
            {
                GameObject[] DeadEnemys;
                DeadEnemys = GameObject.FindGameObjectsWithTag("DeadEnemy");

                for (int i = 0; i < DeadEnemys.Length; i++)
                {
                    if (Vector3.Dot((DeadEnemys[i].transform.position - transform.position).normalized, transform.forward) > .55f)
                    {
                        if (Physics.Linecast(transform.position, DeadEnemys[i].transform.position, out hit))
                        {
                            if (hit.collider.gameObject.tag == "DeadEnemy")
                            {
                                Alarmed = true;
                                path = null;
                            }
                        }
                    }
                }
            }
        }
        else
        {
            // Body state, applied every frame: black, shrunk to 0.65, no collision with the
            // player, and tagged DeadEnemy so living guards find it in their body scan.
            gameObject.GetComponent<Renderer>().material.color = Color.black;
            transform.localScale = new Vector3(.65f, .65f, .65f);

            if (PlayerObject.GetComponent<Collider>().enabled)
            {
                Physics.IgnoreCollision(PlayerObject.GetComponent<Collider>(), GetComponent<Collider>());
            }

            transform.rotation = Quaternion.identity;
            gameObject.tag = "DeadEnemy";

            if (Vector3.Distance(transform.position, PlayerObject.transform.position) < .95f)
            {
                if (Input.GetKeyUp(KeyCode.LeftControl) || Input.GetKeyUp(KeyCode.JoystickButton2))
                {
                    // The same key toggles dragging. Parenting to the player's graphic object
                    // carries the body along, and unparenting drops it at height 0.6; pA.Dragging
                    // mirrors Dragged.
                    if (transform.parent != pA.PlayerGraphicObject.transform)
                    {
                        transform.position = PlayerObject.transform.position + new Vector3(0, 0.2f, 0);
                        transform.parent = pA.PlayerGraphicObject.transform;
                        pA.Dragging = true;
                        Dragged = true;
                    }
                    else
                    {
                        transform.parent = null;
                        transform.position = new Vector3(transform.position.x, 0.6f, transform.position.z);
                        Dragged = false;
                        pA.Dragging = false;
                    }
                }
            }
            if (Dragged)
            {
                // A dragged body is hidden while the player hides.
                if (pA.Hiding)
                {
                    transform.GetComponent<Renderer>().enabled = false;
                }
                else
                {
                    transform.GetComponent<Renderer>().enabled = true;
                }
            }

        }
    }

    /// <summary>
    /// Sets the switch's State to false 0.5 seconds after the guard reaches it, but only if the
    /// guard still lives.
    /// </summary>
    IEnumerator SwitchLightOn()
    {
        yield return new WaitForSeconds(0.5f);
        if (Alive)
            gM.Rooms[RoomInside].LightSwitch.GetComponent<World_LightSwitch>().State = false;
    }
    /// <summary>
    /// Sets the door's State after one second, only if the guard still lives.
    /// </summary>
    IEnumerator OpenDoor(World_Door wd)
    {
        yield return new WaitForSeconds(1f);
        if (Alive)
            wd.State = true;
    }
    IEnumerator KillPlayer()
    {
         
        // Alarmed guards act after 1.5 seconds instead of 2.5.
        if (Alarmed)
        {
            yield return new WaitForSeconds(1.5f);
        }
        else
        {
            yield return new WaitForSeconds(2.5f);
        }

        
        // The kill only lands if the guard still lives and line of sight still holds after the
        // delay; otherwise a living guard becomes alarmed.
        if (Alive && Physics.Linecast(transform.position, PlayerObject.transform.position, out hit))
        {
            if (hit.collider.gameObject.tag == "Player")
            {
                // One Lerp step by Time.deltaTime * 1.65, so at 60 frames per second the camera
                // moves about 2.75 percent of the way toward a point 5 units above the guard.
                pA.PlayerCamera.transform.position = Vector3.Lerp(pA.PlayerCamera.transform.position, new Vector3(transform.position.x, 5, transform.position.z), Time.deltaTime * 1.65f);

                pA.PlayerCamera.orthographicSize = pA.PlayerCamera.transform.position.y;
                // Stops and kills the player, hides any LockpicksBox and shows the death message.
                pA.Moving = false;
                pA.Alive = false;

                if (GameObject.Find("LockpicksBox"))
                    GameObject.Find("LockpicksBox").gameObject.SetActive(false);

                pA.DeathMessage.SetActive(true);
            }
            else
            {
                Alarmed = true;
                // Clearing the path makes the now alarmed guard plan a fresh route.
                path = null;


            }
        }
    }
    /// <summary>
    /// Callback passed to Seeker.StartPath; a result with an error is ignored and path stays as it
    /// was.
    /// </summary>
    public void OnPathComplete(Path p)
    {
        if (p.error == false)
        {
            path = p;
            currentWaypoint = 0;
        }
    }
    /// <summary>
    /// ID names the purpose of a route, such as Room, Patrol or SwitchLight; changing purpose
    /// discards the route even when the target is the same.
    /// </summary>
    public void MoveOnPath(Vector3 targetPos, string ID)
    {
        if (ID != LastID)
        {
            path = null;
            LastID = ID;
        }

        // Until a path arrives, each call issues another StartPath request.
        if (path != null)
        {
            // Once every corner is passed, nothing happens until a caller clears path.
            if (currentWaypoint < path.vectorPath.Count)
            {
                // Corners are flattened to y = 0.9 so the guard keeps a fixed height; a corner
                // within 0.1 units counts as reached, and moving on to the next corner starts the
                // following frame.
                if (Vector3.Distance(transform.position, new Vector3(path.vectorPath[currentWaypoint].x, 0.9f, path.vectorPath[currentWaypoint].z)) < .1f)
                {
                    currentWaypoint++;

                }
                else
                {
                    // Turns toward the corner at up to 7.5 radians per second and moves Speed
                    // units per second.
                    Vector3 newDir = Vector3.RotateTowards(transform.forward, new Vector3(path.vectorPath[currentWaypoint].x - transform.position.x, 0.9f - transform.position.y, path.vectorPath[currentWaypoint].z - transform.position.z), Time.deltaTime * 7.5f, 0f);
                    transform.rotation = Quaternion.LookRotation(newDir);

                    transform.position = Vector3.MoveTowards(transform.position, new Vector3(path.vectorPath[currentWaypoint].x, 0.9f, path.vectorPath[currentWaypoint].z), Time.deltaTime * Speed);

                }
            }
        }
        else
        {
            s.StartPath(transform.position, targetPos, OnPathComplete);
        }
    }
}
