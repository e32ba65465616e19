/*
 * Runs tutorial text room by room. Each frame it asks GameMap which room the player is in. If that
 * room's Message has Display set, it freezes the player and shows the room's pages on the progress
 * bar, one page per E release. After the last page it either fades to black and loads LevelToLoad
 * three seconds later, or hides that entry and gives control back on a later frame.
 */
using UnityEngine;
using System.Collections;
using System;

[System.Serializable]
public class Message
{
	public bool Display = false;
	public string[] Messages;
	public string LevelToLoad;
}

public class TutorialLevelGuide : MonoBehaviour 
{
	/// <summary>
	/// Indexed by the room number that ObjectInside returns, so it needs an entry for each room.
	/// </summary>
	public Message[] Messages;

	#region Private Fields
	int CurrentRoom, RoomAt;
	int CurrentPart, CurrentMessage;
	string Message;

	GameObject PlayerObject;
	Player_Actions pA;
	GameMap gM;

	int i, j;
	bool getBack, fade;
	bool showBar = true;
	#endregion

	// Use this for initialization
	void Start () 
	{
		PlayerObject = GameObject.Find ("Player");
		pA = PlayerObject.GetComponent<Player_Actions>();
		gM = GameObject.Find ("GameMap").GetComponent<GameMap> ();
	}

	
	// Update is called once per frame
	void Update () 
	{
		#region Fading
		if(fade)
		{
			// Steps alpha by 0.0075 per frame, about 133 frames to full black.
			GameObject.Find ("Fade").GetComponent<ScreenFade>().FadeIn(0.0075f, Color.black);
		}
		#endregion

		//If player is in a room and that room didnt get triggered before
		if(gM.wasGenerated)
		{
			CurrentRoom = gM.ObjectInside(PlayerObject.transform.position.x, PlayerObject.transform.position.z);
			
			// A negative room number means the player is in no room, and nothing here runs.
			if(CurrentRoom > -1)
			{
				if(Messages[CurrentRoom].Display)
				{
					pA.CanControl = false;

					if(showBar)
					{
						pA.ProgressBar.SetActive(true);
					}
					pA.ProgressBar.transform.Find ("PressLMB").gameObject.SetActive(true);

					CurrentMessage = CurrentRoom;

					pA.ProgressBar.transform.Find ("Text").GetComponent<UnityEngine.UI.Text>().text = 
						Messages[CurrentRoom].Messages[CurrentPart];

					if(Input.GetKeyUp(KeyCode.E))
					{
						// With three pages, E moves the page from 0 to 1 to 2, and the third E
						// takes the else branch.
						if(CurrentPart < Messages[CurrentMessage].Messages.Length - 1)
						{
							CurrentPart++;
						}
						else
						{
							if(Messages[CurrentRoom].LevelToLoad != string.Empty)
							{
								// showBar is cleared so the bar stays hidden while the fade and
								// the delayed load run.
								StartCoroutine("LoadLevel");
								pA.ProgressBar.SetActive(false);
								showBar = false;
								fade = true;
							}
							else
							{
								// CurrentPart goes back to 0 so the next room starts at its first
								// page. Display is cleared so this room never triggers again.
								// getBack restores control on the next frame, while the player is
								// still inside a room.
								RoomAt++;
								CurrentPart = 0;
								Messages[CurrentRoom].Display = false;

								getBack = true;
							}
						}
					}

					// Keeps the player standing still for as long as the message shows.
					pA.Moving = false;
					pA.StandMode = 1;
				}
				else if(getBack)
				{
					StopAllCoroutines();
					pA.CanControl = true;
					pA.ProgressBar.SetActive(false);
					pA.ProgressBar.transform.Find ("PressLMB").gameObject.SetActive(false);
					// Resets the global time scale to normal speed.
					Time.timeScale = 1;

					getBack = false;
				}
			}
		}
	}

	IEnumerator LoadLevel()
	{
		yield return new WaitForSeconds(3f);
		// Uses CurrentRoom as it is when the wait ends.
		Application.LoadLevel(Messages[CurrentRoom].LevelToLoad);
	}
}
