using UnityEngine;

public class World_Shadow : MonoBehaviour 
{
	public int OwnerRoom;
	GameMap gM;
	// Use this for initialization
	void Start () 
	{
		gM = GameObject.Find ("GameMap").GetComponent<GameMap> ();
	}
	
	// Update is called once per frame
	void Update () 
	{
		// The shadow renders only while its room is dark.
		if(gM.Rooms[OwnerRoom].LightOn)
		{
			gameObject.GetComponent<Renderer>().enabled = false;
		}
		else
		{
			gameObject.GetComponent<Renderer>().enabled = true;
		}
	}
}
