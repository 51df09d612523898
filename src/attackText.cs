/*
 * Maps an option's integer effect to one of seven playerMovement actions. attackPanel calls
 * executeAttack when Return is pressed, and an effect outside 0–6 matches no case and does
 * nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class attackText : MonoBehaviour {
	public string attackName;
	public int effect;
	playerMovement player;
	theAllSeeingScript gods;

	// Use this for initialization
	void Start () {
		gods = GameObject.Find ("theRNGgods").GetComponent<theAllSeeingScript>();
		player = GameObject.Find ("Player").GetComponent<playerMovement>();
	}

	public void executeAttack () {
		switch (effect)
		{
		case 0: 
			player.attack();
			break;
		case 1: 
			player.pray();
			break;
		case 2: 
			player.worship();
			break;
		case 3: 
			player.sacrifice();
			break;
		case 4: 
			player.repent();
			break;
		case 5: 
			player.ask();
			break;
		case 6: 
			player.curse();
			break;
		}
	}
}
