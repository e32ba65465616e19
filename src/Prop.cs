/*
 * Serializable settings for one prop: texture, size, scale, height and several boolean flags.
 */
using UnityEngine;

[System.Serializable]
public class Prop
{
    public Texture2D Tex;
    public bool Col;
    public Vector2 Size;
    public Vector2 Scale;
    public float Height;
    public bool ExtraPosition = false;
    public bool ExtraRotation = false;
    public bool Lootable;
    public bool HideSpot = false;
}
