/*
 * Shared stats, found by object name and kept across scene loads. Start sets the opening values.
 * Every frame Update reapplies the karma rules: at 0, health 1, attack 5 and full boost; above 80,
 * attack 5 and full boost; otherwise attack 1. In those cases any boost reset made elsewhere is
 * overwritten.
 */
using UnityEngine;

public class theAllSeeingScript : MonoBehaviour {
	public int initialHealth;
	public int health;
	public int luck;
	public int luckBoost;
	public int karma;
	public int attack;

	void Awake ()
	{
		DontDestroyOnLoad(transform.gameObject);
	}

	void Start ()
	{
		initializeStats ();
	}

	// Update is called once per frame
	void Update () {
		if (karma == 0)
		{
			attack = 5;
			health = 1;
			luckBoost = 100; 
		}
		else if (karma > 80) 
		{
			attack = 5;
			luckBoost = 100; 
		}
		else
		{
			attack = 1;
		}
	}

	void initializeStats () 
	{

		luck = 1;
		luckBoost = 0;
		karma = 50;
		health = initialHealth;
		attack = 1;

	}
}
