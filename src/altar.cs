using UnityEngine;

public class altar : MonoBehaviour {
	public bool broken;

	public bool beingUsed;

	// Update is called once per frame
	void Update () {
		// Keys are read only while the player has this altar open; once broken, the player will
		// not open it again.
		if (beingUsed) {
			if (Input.GetKeyDown(KeyCode.Return)) {
				broken = true;
			}
			if (Input.GetKeyDown(KeyCode.Escape)) {
				beingUsed = false;
			}
		}

	}
}
