using UnityEngine;

public class SetUpGUIElements : MonoBehaviour 
{
	Player_Data pD;
	// Use this for initialization
	void Start () 
	{
		pD = GameObject.FindGameObjectWithTag ("Player").GetComponent<Player_Data> ();
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Updates the lockpick counter only while the box exists in the scene.
		if (GameObject.Find ("LockpicksBox")) 
		{
			GameObject.Find ("CurrentLockPicks").GetComponent<UnityEngine.UI.Text> ().text = "" + pD.CurrentLockPicks;
		}
	}
}
