/*
 * Moves a character controller with WASD along world axes and turns the Graphic child to face the
 * last direction pressed. Q and E switch between walk, sneak and run, and the chosen mode picks
 * which speed scales the movement. Escape quits the application.
 */
using UnityEngine;

public class Player_Movement : MonoBehaviour 
{
	public float Speed_Walk, Speed_Sneak, Speed_Run;

	int Direction = 1;

	GameObject PlayerGraphicObject;

	GameMap gM;

	int MoveMode = 1; // 1 = walk, 2 = Sneak, 3 = Run

	// Use this for initialization
	void Start () 
	{
		PlayerGraphicObject = transform.Find ("Graphic").gameObject;

		gM = GameObject.Find ("GameMap").GetComponent<GameMap> ();
	}
	
	// Update is called once per frame
	void Update () 
	{
		#region PLAYER MOVEMENT

		// With no key held, Movement stays zero and Direction keeps its previous value, so the
		// graphic keeps facing the same way.
		Vector3 Movement = Vector3.zero;

		//NORTH
		if(Input.GetKey(KeyCode.W))
		{
			Movement = new Vector3(1,0,0);
			Direction = 1;
		}
		//South
		else if(Input.GetKey(KeyCode.S))
		{
			Movement = new Vector3(-1,0,0);
			Direction = 2;
		}
		//EAST
		else if(Input.GetKey(KeyCode.A))
		{
			Movement = new Vector3(0,0,1);
			Direction = 3;
		}
		//WEST
		else if(Input.GetKey(KeyCode.D))
		{
			Movement = new Vector3(0,0,-1);
			Direction = 4;
		}

		#region Changing The Mode Of Movement



		// Q switches to sneak from walk or run, and back to walk from sneak. E does the same for
		// run.
		if(Input.GetKeyUp(KeyCode.Q))
		{
			if(MoveMode == 2)
			{
				MoveMode = 1;
			}
			else
			{
				MoveMode = 2;
			}
		}


		if(Input.GetKeyUp(KeyCode.E))
		{

			if(MoveMode == 3)
			{
				MoveMode = 1;
			}
			else
			{
				MoveMode = 3;
			}
		}
		#endregion

		//Walking
		if(MoveMode == 1)
		{
			Movement *= Speed_Walk;
		}
		//Sneaking
		if(MoveMode == 2)
		{
			Movement *= Speed_Sneak;
		}
		//Running
		if(MoveMode == 3)
		{
			Movement *= Speed_Run;
		}

		// Multiplying by deltaTime makes the speed fields units per second.
		gameObject.GetComponent<CharacterController>().Move(Movement * Time.deltaTime);

		#region Player Direction
		
		// The rotation is set outright, so turns are instant. It is applied every frame, even
		// while standing still.
		if(Direction == 1)
		{
			PlayerGraphicObject.transform.rotation = Quaternion.Euler(0,90,0);
		}
		
		else if(Direction == 2)
		{
			PlayerGraphicObject.transform.rotation = Quaternion.Euler(0,270,0);
		}
		

		else if(Direction == 3)
		{
			PlayerGraphicObject.transform.rotation = Quaternion.Euler(0,0,0);
		}
		
		
		else if(Direction == 4)
		{
			PlayerGraphicObject.transform.rotation = Quaternion.Euler(0,180,0);
		}
		
		#endregion

		#endregion

		if(Input.GetKeyUp(KeyCode.Escape))
		{
			Application.Quit();
		}
	}
}
