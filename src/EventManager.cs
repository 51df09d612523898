using UnityEngine;

/// <summary>
/// Holds a static turn event that fires only on the W key; it is separate from playerMovement.turn,
/// which the enemies subscribe to.
/// </summary>
public class EventManager : MonoBehaviour {
	public delegate void ADelegate();
	public static event ADelegate turn;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if (Input.GetKeyDown(KeyCode.W))
		{
			turn();
		}
	}
}
