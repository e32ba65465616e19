/*
 * Wall switch that flips State when E is released within 0.9 units. Each frame it writes the owner
 * room's LightOn as the inverse of State, so a true State means the light is off.
 */
using UnityEngine;

public class World_LightSwitch : MonoBehaviour 
{
	public bool State;
	public int OwnerRoom;

	public Texture2D Texture_Open;
	public Texture2D Texture_Closed;

	public GameObject PlayerObject;
	Player_Data pD;
	Player_Actions pA;
	GameMap gM;

	// Use this for initialization
	void Start () 
	{
		PlayerObject = GameObject.FindGameObjectWithTag ("Player");
		pD = PlayerObject.GetComponent<Player_Data> ();
		pA = PlayerObject.GetComponent<Player_Actions> ();
		gM = GameObject.Find ("GameMap").GetComponent<GameMap> ();
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(Vector3.Distance(transform.position, PlayerObject.transform.position) < 0.9f)
		{
			if(Input.GetKeyUp(KeyCode.E) || Input.GetKeyUp(KeyCode.JoystickButton0))
			{
				if(State)
				{
					State = false;
				}
				else
				{
					State = true;
				}
			}
		}


		// Written every frame, so this switch keeps overriding that room's LightOn. Doors and
		// shadows in the room read this value.
		if(State)
		{
			gM.Rooms[OwnerRoom].LightOn = false;
		}
		else
		{
			gM.Rooms[OwnerRoom].LightOn = true;
		}
	}
}
