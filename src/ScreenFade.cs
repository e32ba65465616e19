/*
 * Fades a UI Image's alpha by a fixed step on each call, so the fade lasts a set number of calls
 * rather than a set time. wasSetup makes the first call of a fade reset the image to the given
 * color, fully transparent for FadeIn or fully opaque for FadeOut.
 */
using UnityEngine;

public class ScreenFade : MonoBehaviour 
{
	public bool wasSetup;

	public void FadeIn(float speed, Color color)
	{
		UnityEngine.UI.Image Image = gameObject.GetComponent<UnityEngine.UI.Image> ();
		
		if(!wasSetup)
		{
			Image.color = new Color(color.r, color.g, color.b, 0);
			wasSetup = true;
		}

		Image.color += new Color(0,0,0, speed);
	}

	public void FadeOut(float speed, Color color, out bool fadedOut)
	{
		fadedOut = false;

		UnityEngine.UI.Image Image = gameObject.GetComponent<UnityEngine.UI.Image> ();

		if(!wasSetup)
		{
			Image.color = new Color(color.r, color.g, color.b, 1);
			wasSetup = true;
		}

		// When alpha reaches zero, FadeOut clears wasSetup, so the next FadeIn or FadeOut starts
		// from its own initial alpha.
		if(Image.color.a > 0)
		{
			Image.color -= new Color(0,0,0, speed);
		}
		else
		{
			wasSetup = false;
			fadedOut = true;
		}

	}
}
