/*
 * Runs the main menu's buttons and screen fades: each frame it fades the Fade image out until that
 * finishes, and a Play or Tutorial press sets fadeIn so the image darkens while a coroutine loads
 * the chosen scene 0.4 seconds later.
 */
using UnityEngine;
using System.Collections;

public class MenuButtons : MonoBehaviour 
{
	bool fadeIn, fadedOut;
	// Use this for initialization
	void Start () 
	{
		Cursor.visible = true;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(!fadedOut)
		{
			// FadeOut writes fadedOut through its out parameter, so these calls stop once the
			// image's alpha reaches zero.
			GameObject.Find ("Fade").GetComponent<ScreenFade> ().FadeOut (0.01f, Color.black, out fadedOut);
		}

		if(fadeIn)
		{
			// At 0.045 alpha per frame the screen is fully dark after about 23 frames, which is
			// roughly the 0.4 second wait at 60 frames per second.
			GameObject.Find ("Fade").GetComponent<ScreenFade> ().FadeIn (0.045f, Color.black);
		}
	}

	public void Button_MainMenu_Play()
	{
		StartCoroutine ("FadeToPlay");
		fadeIn = true;
	}

	public void Button_MainMenu_Tutorial()
	{
		StartCoroutine ("FadeToTutorial");
		fadeIn = true;
	}
	
	public void Button_MainMenu_Quit()
	{
		Application.Quit ();
	}
	
	IEnumerator FadeToPlay()
	{
		yield return new WaitForSeconds (0.4f);
		Application.LoadLevel ("GAME");
	}
	
	IEnumerator FadeToTutorial()
	{
		yield return new WaitForSeconds (0.4f);
		Application.LoadLevel ("TUTORIAL_1");
	}
}
