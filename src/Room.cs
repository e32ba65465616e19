/*
 * Serializable record of one room: grid position and size, shadow, light state and switch,
 * neighbours, carpet and corridor flag.
 */
using UnityEngine;

[System.Serializable]
public class Room

{
    public int PosX;
    public int PosY;

    public int SizeX;
    public int SizeY;

    public GameObject Shadow;
    /// <summary>
    /// Guards read this each frame; when false they head for LightSwitch.
    /// </summary>
    public bool LightOn;

    public bool SecurityCamera;
    public GameObject LightSwitch;

    public int[] Neighbours;
    public int Carpet;
    public bool Corridor;
}
