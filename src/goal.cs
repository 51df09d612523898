/*
 * Loads the scene named nextFloor when a collision begins with an object named exactly Player. It
 * matches the name, not a tag.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class goal : MonoBehaviour {

	public string nextFloor;
	public void goToNextFloor () 
	{
		SceneManager.LoadScene(nextFloor);
	}

	void OnCollisionEnter (Collision col) 
	{
		if (col.gameObject.name == "Player") {
			goToNextFloor ();
		}
	}

}
