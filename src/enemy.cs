/*
 * A grid enemy that acts once for each player turn. While enabled, chooseAction is subscribed to
 * playerMovement.turn, and it chases the player when a stepped sight trace finds them, otherwise
 * it steps randomly. Moves change only target, and Update eases the transform toward it. A step
 * into the player's tile, or onto the tile the player is heading to, deals damage instead of
 * moving. Death removes the object and changes the stats on the shared theAllSeeingScript.
 */
using UnityEngine;

public class enemy : MonoBehaviour {
	private Vector3 target;
	bool moving;
	public GameObject player;
	public GameObject hitMark;
	public int startHealth;
	public int health;
	public int damage;
	public bool passive;


	void Start () {
		player = GameObject.Find("Player");
		// Starting target at the spawn position keeps the Update lerp still until the first move.
		target = transform.position;
	}
	

	void Update () {
		// Each frame closes 20% of the remaining gap, so the enemy glides into its new tile over
		// several frames.
		transform.position = Vector3.Lerp(transform.position, target, 0.2f);
	}
	void OnEnable()
	{
		// The handler is subscribed here and removed in OnDisable, so only enabled enemies act on
		// a player turn.
		playerMovement.turn += new playerMovement.ADelegate(chooseAction);
	}
	void OnDisable()
	{
		playerMovement.turn -= new playerMovement.ADelegate(chooseAction);
	}
	void chooseAction () 
	{
		// Passive enemies never chase and always wander.
		if (!passive) {
			if (lookForPlayer () == true)
			{
				moveTowardPlayer ();
			}
			else
			{
				moveRandom ();
			}
		} 
		else
		{
			moveRandom ();
		}
	}
	/// <summary>
	/// Editor visual of lookForPlayer. It draws the same two stepped paths as wire cubes, green
	/// when the player is seen and red otherwise. It runs all 15 steps instead of stopping at the
	/// player.
	/// </summary>
	void OnDrawGizmos () {
		Vector3 vec = player.transform.position - transform.position;
		Vector3 rayPoint1 = transform.position;
		Vector3 rayPoint2 = transform.position;
		float slopeOffset = 0;
		float secondOffset = 1;
		float slope;
		bool throughWall1 = false;
		bool throughWall2 = false;
		slope = vec.y/vec.x;
		if (Mathf.Abs(vec.x) <= .01f)
		{
			secondOffset = 15f;
		}


		Gizmos.color = Color.green;
		if (lookForPlayer() == false)
		{
			Gizmos.color = Color.red;
		}
		for (int i = 0; i < 15; i++) 
		{
		
			if (!throughWall1)
			{
				if (slopeOffset > 1)
				{
					slopeOffset -= 1;
					rayPoint1 += new Vector3(0 ,(vec.y > 0)? 1 : -1);
				}
				else
				{
				
					slopeOffset += Mathf.Abs(slope);
					rayPoint1 += new Vector3((vec.x > 0)? 1 : -1 , 0);
				}
			}
			if (!throughWall2)
			{
				if (secondOffset >= 1)
				{
					secondOffset -= 1;
					rayPoint2 += new Vector3(0 ,(vec.y > 0)? 1 : -1);
				}
				else 
				{
					secondOffset += Mathf.Abs(slope);
					rayPoint2 += new Vector3((vec.x > 0)? 1 : -1 , 0);
				}
			}
			throughWall1 = canSee(rayPoint1, "Wall");
			throughWall2 = canSee(rayPoint2, "Wall");
			Gizmos.DrawWireCube(rayPoint1, new Vector3(1,1,1));
			Gizmos.DrawWireCube(rayPoint2, new Vector3(1,1,1));
		}
	}

	void moveRandom () 
	{
		bool checking = false;
		while (checking == false)
		{
			// Picks one of four unit steps at random. Go reports false for a wall or enemy tile
			// and leaves target unchanged.
			switch(Mathf.FloorToInt(Random.value * 4))
			{
			case 0:
				checking = Go (1, 0);
				break;
			case 1:
				checking = Go (-1, 0);
				break;
			case 2:
				checking = Go (0, 1);
				break;
			case 3:
				checking = Go (0, -1);
				break;
			}
			checking = true;
		}
	}

	void moveTowardPlayer () 
	{
		bool checking;
		Vector3 distanceFromPlayer = player.transform.position - transform.position;
		// Steps along the axis with the larger distance first, and x wins a tie. If that step is
		// blocked, it tries the other axis. Example: the player is at offset (3,1), so it tries
		// (1,0) and then (0,1).
		if (Mathf.Abs(distanceFromPlayer.x) >= Mathf.Abs (distanceFromPlayer.y))
		{
			checking = Go ((distanceFromPlayer.x > 0)? 1 : -1, 0);
			if (checking == false)
			{
				Go (0, (distanceFromPlayer.y > 0)? 1 : -1);
			}
		}
		else if (Mathf.Abs(distanceFromPlayer.x) < Mathf.Abs (distanceFromPlayer.y))
		{
			checking = Go (0, (distanceFromPlayer.y > 0)? 1 : -1);
			if (checking == false)
			{
				Go ((distanceFromPlayer.x > 0)? 1 : -1, 0);
			}
		}
		
	}

	/// <summary>
	/// Returns false only when the destination holds a Wall or Enemy collider. When it finds the
	/// player, it deals damage and still returns true, which counts as having acted.
	/// </summary>
	bool Go (float xCoord, float yCoord)
	{
		if (canSee (transform.position + new Vector3(xCoord,yCoord), "Wall") || canSee (transform.position + new Vector3(xCoord,yCoord), "Enemy") == true) 
		{
			return false;
		}
		if (canSee (transform.position + new Vector3(xCoord,yCoord), "Player"))
		{
			player.GetComponent<playerMovement>().takeDamage(damage);
			return true;
		}
		// Both actors lerp, so this compares targets. It catches a player who has just claimed
		// this tile in the same turn. Example: enemy target (2,0), player target (3,0), step (1,0)
		// means damage and no move.
		if (target + new Vector3(xCoord,yCoord) == player.GetComponent<playerMovement>().target)
		{
			player.GetComponent<playerMovement>().takeDamage(damage);
			return true;
		}
		target += new Vector3 (xCoord, yCoord);
		return true;
	}

	public void takeDamage (int amount, bool crit = false)
	{
		health -= amount;
		// The marker is offset by -1 on z from the enemy. Its colour and crit flag are set right
		// after Instantiate, before the marker's Start reads them.
		GameObject temp = (GameObject)Instantiate(hitMark, transform.position + Vector3.back, Quaternion.identity);
		temp.GetComponent<hitIndication>().damage = amount;
		temp.GetComponent<hitIndication>().crit = crit;
		temp.GetComponent<hitIndication>().textColor = new Color32(90,220,226,255);
		if (health <= 0) {
			die ();
		}
	}

	/// <summary>
	/// Killing a hostile enemy adds 10 karma. Killing a passive one trades 10 karma for 5 health
	/// and 5 luck.
	/// </summary>
	void die ()
	{
		theAllSeeingScript gods = GameObject.Find ("theRNGgods").GetComponent<theAllSeeingScript>();
		// Unity's Destroy takes effect at the end of the frame, so the stat changes below still
		// run.
		Destroy(gameObject);
		if (!passive)
		{
			gods.karma += 10;
		}
		else
		{
			gods.health += 5;
			gods.luck += 5;
			gods.karma -= 10;
		}
	}

	/// <summary>
	/// Walks two grid paths from the enemy toward the player for up to 15 steps. Each step adds
	/// |dy/dx| to an accumulator, and a value over 1 means a y step. Path 1 starts with x steps and
	/// path 2 with a y step, so the paths straddle the true line. A path stops once its cell is a
	/// Wall. Example: vec (4,2) gives path 1 as (1,0),(2,0),(3,0),(3,1) and path 2 as
	/// (0,1),(1,1),(2,1),(2,2).
	/// </summary>
	bool lookForPlayer ()
	{
		bool throughWall, throughWall2;
		Vector3 vec = player.transform.position - transform.position;
		Vector3 rayPoint1 = transform.position;
		Vector3 rayPoint2 = transform.position;
		throughWall = throughWall2 = false;
		float slope;
		float slopeOffset = 0;
		float secondOffset = 1;
		// Float division, so a vec.x of 0 gives an infinite or NaN slope rather than an exception.
		slope = vec.y / vec.x;
		if (Mathf.Abs(vec.x) <= .01f)
		{
			// For a nearly vertical line, 15 makes path 2 take y steps for all 15 iterations, a
			// straight column. Path 1 takes one x step and then y steps, because its accumulator
			// becomes huge.
			secondOffset = 15f;
		}
		for (int i = 0; i < 15; i++) 
		{
			if (!throughWall) 
			{
				if (slopeOffset > 1)
				{
					slopeOffset -= 1;
					rayPoint1 += new Vector3(0 ,(vec.y > 0)? 1 : -1);
				}
				else
				{
					slopeOffset += Mathf.Abs(slope);
					rayPoint1 += new Vector3((vec.x > 0)? 1 : -1 , 0);
				}
			}
			if (!throughWall2)
			{
				if (secondOffset >= 1)
				{
					secondOffset -= 1;
					rayPoint2 += new Vector3(0 ,(vec.y > 0)? 1 : -1);
				}
				else 
				{
					secondOffset += Mathf.Abs(slope);
					rayPoint2 += new Vector3((vec.x > 0)? 1 : -1 , 0);
				}
			}
			throughWall = canSee(rayPoint1, "Wall");
			throughWall2 = canSee(rayPoint2, "Wall");
			if (canSee(rayPoint1, "Player") || canSee (rayPoint2, "Player"))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Probes one grid cell with a ray from z = -1 along +z. Only the first collider hit is
	/// compared, so a cell reports a single tag.
	/// </summary>
	bool canSee (Vector3 checkHere, string checkTag)
	{
		Debug.DrawLine (checkHere + new Vector3(0, 0, 1), checkHere + new Vector3(0, 0, -1));
		RaycastHit hit;
		if (Physics.Raycast(checkHere + new Vector3(0, 0, -1f), new Vector3(0, 0, 1), out hit)) {
			if (hit.collider.tag == checkTag) 
			{
				return true;
			}
		}
		return false;
	}

	int RoundToFurthestFromZero (float number) 
	{
		int toReturn;
		if (number < 0) 
		{
			toReturn = Mathf.FloorToInt (number);
		}
		else
		{
			toReturn = Mathf.CeilToInt(number);
		}
		return toReturn;
	}
}
