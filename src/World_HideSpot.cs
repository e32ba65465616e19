/*
 * Hiding place toggled by releasing E within 0.95 units. Entering puts the player on the spot,
 * disables their collider and sprite renderer, raises freeCameraHeight to 5.5 and takes away
 * control. Leaving reverses all of this.
 */
using UnityEngine;

public class World_HideSpot : MonoBehaviour 
{
	public bool Occupied;

	public GameObject PlayerObject;
	Player_Data pD;
	Player_Actions pA;
	GameMap gM;

	Vector3 lastPlayerPos;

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
		if(Vector3.Distance(transform.position, PlayerObject.transform.position) < 0.95f)
		{
			if(Input.GetKeyUp(KeyCode.E) || Input.GetKeyUp(KeyCode.JoystickButton0))
			{
				// Requiring CanControl blocks hiding during look-around, unlocking, overview or
				// tutorial messages.
				if(!Occupied && pA.CanControl)
				{
					pA.Hiding = true;
					// The player's collider is disabled, so line casts toward the player no longer
					// hit that collider while they hide.
					PlayerObject.gameObject.GetComponent<Collider>().enabled = false;
					pA.PlayerGraphicObject.gameObject.GetComponent<Renderer>().enabled = false;

					// Saved so that leaving puts the player back where they stood before hiding.
					lastPlayerPos = PlayerObject.transform.position;
					// Height 0.9 matches the height Player_Actions pins the player to.
					PlayerObject.transform.position = new Vector3(transform.position.x, 0.9f, transform.position.z);

					pA.freeCameraHeight = 5.5f;

					pA.CanControl = false;
					Occupied = true;
				}
				else if(Occupied)
				{
					// E nearby while the player hides here restores the player to the position
					// saved when hiding began.
					pA.Hiding = false;
					PlayerObject.gameObject.GetComponent<Collider>().enabled = true;
					pA.PlayerGraphicObject.gameObject.GetComponent<Renderer>().enabled = true;

					PlayerObject.transform.position = lastPlayerPos;

					pA.freeCameraHeight = 4;

					pA.CanControl = true;
					Occupied = false;
				}
			}
		}
	}
}
