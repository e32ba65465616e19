/*
 * Runs the player each frame. It feeds the animator, moves the orthographic camera between a close
 * follow view, a free look-around view and a high overview of the map, and turns WASD input into
 * character controller motion and sprite rotation. Other scripts steer it through its public
 * flags: CanControl gates movement and look-around, and Hiding, InAction, Moving, StandMode and
 * freeCameraHeight are also set from outside. While Alive is false, camera and movement updates
 * stop and only the restart key is read.
 */
using UnityEngine;
using System.Collections;
using System;

/*
 * Class that stores all the necessary actions of the player:
 * 
 *  > Movement
 *  > Look around
 * */
public class Player_Actions : MonoBehaviour 
{
	#region Fields
	/// <summary>
	/// Units per second. MoveMode selects one of these, and Dragging halves the result.
	/// </summary>
	public float Speed_Walk, Speed_Sneak, Speed_Run;
	/// <summary>
	/// Camera height used while the player is not in control. Other scripts set it to 5.5 while
	/// hiding and to 5.75 during look-around.
	/// </summary>
	public float freeCameraHeight = 4;

	public bool Alive = true;

	/// <summary>
	/// 1 selects Speed_Walk, 2 Speed_Sneak and 3 Speed_Run. Any other value leaves the unit
	/// direction unscaled, which is a speed of 1 per second.
	/// </summary>
	public int MoveMode = 3;
	public int StandMode = 1;

	[NonSerialized]public bool CanControl;
	public bool Moving, Hiding, Dragging;
	public bool CameraLookAround;
	public bool InAction;

	/// <summary>
	/// 1 to 4 for W, S, A and D; it picks the sprite's target yaw and keeps its last value when no
	/// key is held.
	/// </summary>
	int Direction = 1;

	/// <summary>
	/// When true, the camera rises toward LookOutModePoint to show the whole map.
	/// </summary>
	bool LookOutMode;
	public GameObject PlayerGraphicObject;
	Animator pcgA;
	public Camera PlayerCamera;
	/// <summary>
	/// The point the camera eases back to when the overview is closed. It is refreshed on every
	/// frame of normal following.
	/// </summary>
	Vector3 LastCamPos;
	/// <summary>
	/// Lerp factor that grows by 4 per second and is reset to 0 on each toggle. It compounds on the
	/// camera's current position, so the move completes within about 0.25 seconds.
	/// </summary>
	float lerpParam;
	Vector3 LookOutModePoint = Vector3.zero;
	GameMap gM;
	public GameObject ProgressBar;
	public GameObject DeathMessage;
	bool initialised;
	#endregion

	#region Functions

	#region Built-In Functions
	// Use this for initialization
	void Start () 
	{
		PlayerGraphicObject = transform.Find ("Graphic").gameObject;

		pcgA = PlayerGraphicObject.GetComponent<Animator> ();
	
		PlayerCamera = Camera.main;

		gM = GameObject.Find ("GameMap").GetComponent<GameMap> ();

		// The camera starts at height 6 above the player, the same height the follow view uses.
		LastCamPos = new Vector3 (transform.position.x, 6, transform.position.z);

		PlayerGraphicObject.GetComponent<SpriteRenderer> ().color = new Color (UnityEngine.Random.value, UnityEngine.Random.value, UnityEngine.Random.value);

		StartCoroutine ("StartGame");
	}

	void Update()
	{
		pcgA.SetBool ("Moving", Moving);
		pcgA.SetInteger ("MoveMode", MoveMode);
		pcgA.SetInteger ("StandMode", StandMode);

		if(!initialised)
		{
			if(gM.wasGenerated)
			{
				// Midpoint between the first and last room at height 40. Map Y maps to negative
				// world z. Example: StartPoint 0, first room at (10, 4) and last room at (30, 20)
				// give (20, 40, -12).
				LookOutModePoint = 
					new Vector3 (((gM.StartPoint + gM.Rooms [0].PosX + (gM.StartPoint + gM.Rooms [gM.Rooms.Length - 1].PosX))  / 2),
				             40,
				             -((gM.StartPoint + gM.Rooms [0].PosY + (gM.StartPoint + gM.Rooms [gM.Rooms.Length - 1].PosY)) / 2));

				initialised = false;
			}
			
		}

		// Releasing Q or joystick button 2 toggles the overview. Entering it requires CanControl
		// and saves the return point at height 6; leaving it restores control.
		if(Input.GetKeyUp(KeyCode.Q) || Input.GetKeyUp(KeyCode.JoystickButton2))
		{
			if(LookOutMode)
			{
				LookOutMode = false;
				CanControl = true;
				lerpParam = 0;
			}
			else if(CanControl)
			{
				LookOutMode = true;
				LastCamPos = new Vector3 (transform.position.x, 6, transform.position.z);
				CanControl = false;
				lerpParam = 0;
			}
		}

		if (Alive) 
		{
			#region Camera Boundaries
			if(LookOutMode)
			{
				// Below 40 the camera climbs, and its orthographic size tracks its height so the
				// view widens as it rises.
				if(PlayerCamera.transform.position.y < 40f)
				{
					lerpParam += Time.deltaTime * 4;
					PlayerCamera.transform.position = Vector3.Lerp(PlayerCamera.transform.position,	
					                                               LookOutModePoint, lerpParam);
					PlayerCamera.orthographicSize = PlayerCamera.transform.position.y;
				}
				else
				{
					PlayerCamera.orthographicSize = 40;
				}
			}
			else
			{
				// After the overview closes, the camera descends toward LastCamPos until it is
				// back at height 6 or lower.
				if(PlayerCamera.transform.position.y > 6)
				{
					lerpParam += Time.deltaTime * 4;
					PlayerCamera.transform.position = Vector3.Lerp(PlayerCamera.transform.position,	
					                                               LastCamPos, lerpParam);
					PlayerCamera.orthographicSize = PlayerCamera.transform.position.y;
				}
				else
				{
					//Player Camera Follow
					if(CanControl)
					{
						// The follow view uses height 6 and a gentle rate of 1.65 per second. The
						// not-in-control case uses freeCameraHeight and a faster rate of 7.
						LastCamPos = 
							new Vector3 (transform.position.x, 6, transform.position.z);
						PlayerCamera.transform.position = Vector3.Lerp(PlayerCamera.transform.position,	
						                                               LastCamPos, Time.deltaTime * 1.65f);
					}
					else
					{
						LastCamPos = 
							new Vector3 (transform.position.x, freeCameraHeight, transform.position.z);
						// The look-around panning further down is added after this pull back
						// toward the player, so the two settle into an offset from the player.
						PlayerCamera.transform.position = Vector3.Lerp(PlayerCamera.transform.position,	
						                                               LastCamPos, Time.deltaTime * 7f);
					}

					PlayerCamera.orthographicSize = PlayerCamera.transform.position.y;

				}
			}
			#endregion

			#region Movement
			if(CanControl)
			{
				Vector3 Movement = Vector3.zero;
				
				if(Input.GetKey(KeyCode.W))
				{
					// W moves along +x, S along -x, A along +z and D along -z. Because these are
					// else-ifs, only the first held key in that order counts.
					Movement = new Vector3(1,0,0);
					Direction = 1;
					Moving = true;
				}
				
				else if(Input.GetKey(KeyCode.S))
				{
					Movement = new Vector3(-1,0,0);
					Direction = 2;
					Moving = true;
				}
				
				else if(Input.GetKey(KeyCode.A))
				{
					Movement = new Vector3(0,0,1);
					Direction = 3;
					Moving = true;
				}
				
				else if(Input.GetKey(KeyCode.D))
				{
					Movement = new Vector3(0,0,-1);
					Direction = 4;
					Moving = true;
				}
				else
				{
					Moving = false;
				}
				
				
				if(MoveMode == 1)
				{
					Movement *= Speed_Walk;
				}
				if(MoveMode == 2)
				{
					Movement *= Speed_Sneak;
				}
				if(MoveMode == 3)
				{
					Movement *= Speed_Run;
				}
				
				if(Dragging)
				{
					Movement /= 2;
				}
				
				// Scaling by deltaTime makes speed frame-rate independent. For example, Speed_Run
				// 6 at 60 frames per second moves 0.1 units per frame.
				gameObject.GetComponent<CharacterController>().Move(Movement * Time.deltaTime);

				#region Player Direction
				
				// The sprite lies flat (x at 90) and eases toward the yaw for its direction, at a
				// factor of 29 times deltaTime per frame.
				if (Direction == 1) 
				{
					PlayerGraphicObject.transform.rotation = 
						Quaternion.Lerp (PlayerGraphicObject.transform.rotation, 
						                 Quaternion.Euler (90, 270, 0), Time.deltaTime * 29);
				}

				if (Direction == 2) 
				{
					PlayerGraphicObject.transform.rotation = 
						Quaternion.Lerp (PlayerGraphicObject.transform.rotation, 
						                 Quaternion.Euler (90, 90, 0), Time.deltaTime * 29);
				}

				if (Direction == 3) 
				{
					PlayerGraphicObject.transform.rotation = 
						Quaternion.Lerp (PlayerGraphicObject.transform.rotation, 
						                 Quaternion.Euler (90, 180, 0), Time.deltaTime * 29);
				}

				if (Direction == 4) 
				{
					PlayerGraphicObject.transform.rotation = 
						Quaternion.Lerp (PlayerGraphicObject.transform.rotation, 
						                 Quaternion.Euler (90, 0, 0), Time.deltaTime * 29);
				}
				
				#endregion
			}	
			#endregion

			// Pins the height at 0.9 after the move so the controller never drifts vertically. The
			// hide spot places the player at the same height.
			transform.position = new Vector3 (transform.position.x, 0.9f, transform.position.z);

			if (Input.GetKeyUp (KeyCode.Escape)) 
			{
				Application.LoadLevel("MENU");
			}
		} 
		else 
		{	
			// When dead, R or joystick button 0 reloads the current scene.
			if (Input.GetKeyUp (KeyCode.R) || Input.GetKeyUp (KeyCode.JoystickButton0)) 
			{
				Application.LoadLevel (Application.loadedLevel);
			}
		}

		// Holding Shift or joystick button 3 starts look-around only when the player is free to
		// act. It stops movement and takes away control.
		if (!Hiding && !InAction && CanControl) 
		{
			if(Input.GetKeyDown(KeyCode.LeftShift) || Input.GetKeyDown(KeyCode.JoystickButton3))
			{
				Moving = false;
				StandMode = 1;
				CameraLookAround = true;
				CanControl = false;
				freeCameraHeight = 5.75f;
			}
		}

		if (CameraLookAround) 
		{
			if(!LookOutMode)
			{
				// Pans with the input axes: Vertical moves along x at 32 per second and Horizontal
				// along -z at 38 per second, matching the WASD directions.
				PlayerCamera.transform.position += 
					new Vector3 (Input.GetAxis ("Vertical") * Time.deltaTime * 32, 
					             0, 
					             -Input.GetAxis ("Horizontal") * Time.deltaTime * 38);
			}

			// Releasing the key restores control, the height of 4 and Moving.
			if(Input.GetKeyUp(KeyCode.LeftShift) || Input.GetKeyUp(KeyCode.JoystickButton3))
			{
				CameraLookAround = false;
				CanControl = true;
				freeCameraHeight = 4;
				Moving = true;
			}
		}
	}
	#endregion

	#region Other Functions
	IEnumerator StartGame()
	{
		CanControl = true;
		yield return new WaitForSeconds(0.2f);
		CanControl = true;
	}

	#endregion
	#endregion

}
