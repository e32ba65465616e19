/*
 * Holds two carpet textures, one vertical and one horizontal, serializable for the inspector.
 */
using UnityEngine;

[System.Serializable]
public class Carpet
{
    public Texture2D Vertical;
    public Texture2D Horizontal;
}
