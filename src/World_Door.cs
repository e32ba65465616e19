/*
 * Locked door that the player opens with a lockpick. Within 0.75 units, releasing E while the
 * owner room's light is on spends one pick and starts a 1.75 second unlock. During the unlock the
 * player is frozen and the progress bar shows a message picked once for this door. When the unlock
 * finishes, State becomes true and the door shows its open texture and stops colliding.
 */
using UnityEngine;

public class World_Door : MonoBehaviour 
{
	public bool State;

	public int OwnerRoom;

	public Texture2D Texture_Open;
	public Texture2D Texture_Closed;
	public GameObject PlayerObject;
	Player_Data pD;
	Player_Actions pA;
	GameMap gM;

	float UnlockTime = 1.75f;
	float timer;

	bool Unlocking;

	int progressBar_Message;

	void Start()
	{
		PlayerObject = GameObject.FindGameObjectWithTag ("Player");
		pD = PlayerObject.GetComponent<Player_Data> ();
		pA = PlayerObject.GetComponent<Player_Actions> ();
		gM = GameObject.Find ("GameMap").GetComponent<GameMap> ();
		timer = UnlockTime;

		// Picked once per door, so the same door always shows the same opening message.
		progressBar_Message = Random.Range(0, pD.Messages_OpeningDoor.Length);
	}

	void Update()
	{
		if(Vector3.Distance(transform.position, PlayerObject.transform.position) < 0.75f)
		{
			if(!State)
			{
				if(pD.CurrentLockPicks > 0 && !Unlocking)
				{
					if(Input.GetKeyUp(KeyCode.E) || Input.GetKeyUp(KeyCode.JoystickButton0))
					{
						// In a dark room the key press does nothing, and no pick is spent.
						if(gM.Rooms[OwnerRoom].LightOn)
						{
							pD.CurrentLockPicks--;

							pA.Moving = false;
							pA.StandMode = 2;
							pA.InAction = true;
							pA.CameraLookAround = false;

							Unlocking = true;
						}
					}
				}
			}

			// This is inside the distance check, so the countdown only advances while the player
			// stays within 0.75 units.
			if(Unlocking)
			{
				// The timer is not reset, and this class never sets State back to false, so an
				// opened door stays open.
				if(timer <= 0)
				{
					State = true;
					pA.CanControl = true;
					pA.ProgressBar.SetActive(false);
					pA.StandMode = 1;
					pA.InAction = false;
					Unlocking = false;
				}
				else
				{
					timer -= Time.deltaTime;
					pA.CanControl = false;
					pA.ProgressBar.SetActive(true);

					pA.ProgressBar.transform.Find("Text").GetComponent<UnityEngine.UI.Text>().text = 
						pD.Messages_OpeningDoor[progressBar_Message];
				}
			}
		}

		// Applied every frame, so a change to State made anywhere shows on the next frame.
		if(State)
		{
			GetComponent<Renderer>().material.mainTexture = Texture_Open;
			GetComponent<Collider>().enabled = false;
		}
		else
		{
			GetComponent<Renderer>().material.mainTexture = Texture_Closed;
			GetComponent<Collider>().enabled = true;
		}
	}
}
