/*
 * Every 3 seconds, after a 1 second delay, nudges the logo image's color part of the way toward a
 * new random color.
 */
using UnityEngine;

public class MainMenuJuiciness : MonoBehaviour 
{
	public GameObject GameLogo;
	void Awake()
	{
		InvokeRepeating ("ChangeColor", 1, 3f);
	}

	void ChangeColor()
	{
		// The blend factor is the current frame's deltaTime times 10, about 0.17 at 60 frames per
		// second, so each call covers only a small part of the gap.
		GameLogo.GetComponent<UnityEngine.UI.Image>().color = Color.Lerp (GameLogo.GetComponent<UnityEngine.UI.Image> ().color, 
		                                                                  new Color (Random.value, Random.value, Random.value), Time.deltaTime * 10);
	}
}
