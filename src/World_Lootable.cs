/*
 * Container that may hold lockpicks. Start rolls its contents once. Releasing E within 0.95 units
 * adds LootAmount to the player's picks at once and shows a matching message on the progress bar
 * during a 0.25 second timer. The bar then stays up until the player moves more than 1.65 units
 * away or presses E.
 */
using UnityEngine;

public class World_Lootable : MonoBehaviour 
{
	public bool State;

	public GameObject PlayerObject;
	Player_Data pD;
	Player_Actions pA;
	GameMap gM;

	int LootAmount;

	bool Looting, ActivatedByThis;
	float LootingTime = 0.25f;
	float timer;
	int progressBar_Message;

	// Use this for initialization
	void Start () 
	{
		PlayerObject = GameObject.FindGameObjectWithTag ("Player");
		pD = PlayerObject.GetComponent<Player_Data> ();
		pA = PlayerObject.GetComponent<Player_Actions> ();
		gM = GameObject.Find ("GameMap").GetComponent<GameMap> ();
		timer = LootingTime;

		int chance;

		if(!gM.TutorialLevel)
		{
			chance = 85;
		}
		else
		{
			chance = 25;
		}

		// Integer Range(0, 100) gives 0 to 99. Outside the tutorial, more than 85 is 14 outcomes,
		// a 14% chance of picks; the tutorial's 25 gives 74%. A second roll above 75 (24%) makes
		// it two picks.
		if (Random.Range (0, 100) > chance) 
		{
			if (Random.Range (0, 100) > 75) 
			{
				LootAmount = 2;
				// Range excludes its upper bound, so two-pick messages come from index 1 up to the
				// last index. Index 0 is kept for the one-pick case.
				progressBar_Message = Random.Range(1, pD.Messages_LootLockPicks.Length);
			} 
			else 
			{
				LootAmount = 1;
				progressBar_Message = 0;
			}
		} 
		else 
		{
			LootAmount = 0;
			progressBar_Message = Random.Range(1, pD.Messages_LootMisc.Length);
		}
	}

	void Update()
	{
		if(Vector3.Distance(transform.position, PlayerObject.transform.position) < 0.95f)
		{
			if(!State && !Looting && timer > 0)
			{
				if(Input.GetKeyUp(KeyCode.E) || Input.GetKeyUp(KeyCode.JoystickButton0))
				{
					pD.CurrentLockPicks += LootAmount;

					Looting = true;
				}
			}
			

		}

		// ActivatedByThis lets only the container that opened the bar close it.
		if (ActivatedByThis && pA.ProgressBar.activeSelf) 
		{
			if(Vector3.Distance(transform.position, PlayerObject.transform.position) > 1.65f || Input.GetKeyUp(KeyCode.E))
			{
				pA.ProgressBar.SetActive(false);
				State = false;
				ActivatedByThis = false;
			}
		}

		if(Looting)
		{
			// timer is never reset, so a container is looted only once.
			if(timer <= 0)
			{
				State = true;
				pA.StandMode = 1;
				Looting = false;
				State = false;
			}
			else
			{
				timer -= Time.deltaTime;
				State = true;
				ActivatedByThis = true;


				pA.ProgressBar.SetActive(true);

				if(LootAmount > 0)
				{
					pA.ProgressBar.transform.Find("Text").GetComponent<UnityEngine.UI.Text>().text = 
						pD.Messages_LootLockPicks[progressBar_Message];
				}
				else
				{
					pA.ProgressBar.transform.Find("Text").GetComponent<UnityEngine.UI.Text>().text = 
						pD.Messages_LootMisc[progressBar_Message];
				}
			}
		}
	}
}
