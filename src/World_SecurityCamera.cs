/*
 * Sweeping security camera. Start aims it at the owner room's center and stores that rotation.
 * Each frame it turns at 25 degrees per second to 45 degrees either side of the starting yaw and
 * waits at each end. It turns blue when the player is in a cone in front and the first collider on
 * the line to the player is tagged Player, white otherwise. It turns yellow when State is false.
 */
using UnityEngine;

public class World_SecurityCamera : MonoBehaviour 
{
	public bool State;
	
	public int OwnerRoom;

	public GameObject PlayerObject;
	Player_Data pD;
	Player_Actions pA;
	GameMap gM;

	int Direction = 1;
	RaycastHit hit;
	float RotationSpeed = 25f;
	float Angle = 45;
	float StandByTime = 3.5f;
	float timer;
	public Vector3 initialRotation;

	// Use this for initialization
	void Start () 
	{
		PlayerObject = GameObject.FindGameObjectWithTag ("Player");
		pD = PlayerObject.GetComponent<Player_Data> ();
		pA = PlayerObject.GetComponent<Player_Actions> ();
		gM = GameObject.Find ("GameMap").GetComponent<GameMap> ();

		// Set in Start, so every camera begins active whatever the inspector holds.
		State = true;
		timer = StandByTime;
		// Room center uses the same mapping as the map overview: x is StartPoint + PosX and z is
		// the negative of StartPoint + PosY.
		transform.LookAt (new Vector3(gM.StartPoint + gM.Rooms[OwnerRoom].PosX, 0.9f, 
		                              -(gM.StartPoint + gM.Rooms[OwnerRoom].PosY)));
		
		initialRotation = transform.rotation.eulerAngles;

	}
	
	// Update is called once per frame
	void Update () 
	{
		if(State)
		{
			if(Direction == 1)
			{
				// Euler Y wraps 0 to 360, so the limits are compared on the signed turn from the
				// initial yaw.
				if(Mathf.DeltaAngle(initialRotation.y, transform.rotation.eulerAngles.y) >= -Angle)
				{
					transform.Rotate(new Vector3(0,-(Time.deltaTime * RotationSpeed)));
				}
				else
				{
					if(timer <= 0)
					{
						Direction = 2;
						timer = StandByTime;
					}
					else
					{
						// The wait counts down at double speed, so the 3.5 second StandByTime is a
						// 1.75 second pause.
						timer -= Time.deltaTime * 2;
					}
				}
			}
			else
			{
				if(Mathf.DeltaAngle(initialRotation.y, transform.rotation.eulerAngles.y) <= Angle)
				{
					transform.Rotate(new Vector3(0,(Time.deltaTime * RotationSpeed)));
				}
				else
				{
					if(timer <= 0)
					{
						Direction = 1;
						timer = StandByTime;
					}
					else
					{
						timer -= Time.deltaTime * 2;
					}
				}
			}

			Vector3 playerNormalized = (PlayerObject.transform.position - transform.position).normalized;
			
			// A dot product above 0.85 means the player lies within about 32 degrees of the
			// camera's forward axis, measured in 3D.
			if(Vector3.Dot(playerNormalized, transform.forward) > 0.85f)
			{
				// If the line hits nothing, the color stays as it was on the previous frame.
				if(Physics.Linecast(transform.position, PlayerObject.transform.position, out hit))
				{
					if(hit.collider.gameObject.tag == "Player")
					{
						gameObject.GetComponent<Renderer>().material.color = Color.blue;
					}
					else
					{
						gameObject.GetComponent<Renderer>().material.color = Color.white;
					}
				}
			}
			else
			{
				gameObject.GetComponent<Renderer>().material.color = Color.white;
			}
		}
		else
		{
			gameObject.GetComponent<Renderer>().material.color = Color.yellow;
		}
	}
}
