using UnityEngine;
/*
 * Helper class that collects 
 * the neccesarry DATA for rooms in runtime
 * so that the GameMap generator class could build the room 
 * */
[System.Serializable]
public class RoomSetup 
{
	public bool Corridor;
	public bool LightOn;
	public bool LightSwitch;
	public bool DoorOpen;
	public int[] Props;
	public int[] Enemies;
}
public class LevelBuildHelper : MonoBehaviour 
{
	/// <summary>
	/// Per-room setup data filled in the Inspector; the array is indexed by room.
	/// </summary>
	public RoomSetup[] Rooms;
}
