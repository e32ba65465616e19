/*
 * Holds the player's lockpick count and the message pools that world objects show on the progress
 * bar.
 */
using UnityEngine;
using System;

public class Player_Data : MonoBehaviour 
{
	#region Fields
	public int MaxLockPicks;
	[NonSerialized]public int CurrentLockPicks;

	public string[] Messages_OpeningDoor, Messages_LootLockPicks, Messages_LootMisc;

	GameMap gM;
	#endregion

	#region Functions

	#region Builtin
	// Use this for initialization
	void Start () 
	{
		gM = GameObject.Find ("GameMap").GetComponent<GameMap> ();
		
		if(!gM.TutorialLevel)
		{
			// Outside tutorials, integer division sets the cap: 7 rooms give 3 picks. The player
			// then starts with a full set.
			MaxLockPicks = gM.RoomsCount / 2;
		}
		
		CurrentLockPicks = MaxLockPicks;
	}
	#endregion

	#endregion
}
