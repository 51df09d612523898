/*
 * The grid player controller, which also drives turns. Update works in one of three modes: enemy
 * selection, combat, or free movement. In free movement W/A/S/D call Go, which checks the
 * neighbouring tile. An enemy opens the fight panel, an unbroken altar opens the altar panel, and
 * an open tile sets a new target and fires the static turn event that enemies and endCombat listen
 * to. attackText calls the menu actions, which change the shared theAllSeeingScript stats and also
 * fire turn. attack first enters enemy selection over the four adjacent cells, and hit resolves
 * the roll.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class playerMovement : MonoBehaviour {
	public Vector3 target;
	bool moving;
	/// <summary>
	/// Fixed slots: 0 up, 1 right, 2 down, 3 left. A null slot means no enemy in that direction.
	/// </summary>
	public GameObject[] nearEnemies;
	bool enemySelect;
	bool inCombat;
	public GameObject cursorPrefab;
	public GameObject fightPanel;
	public GameObject confirmPanel;
	public GameObject altarPanel;
	GameObject enemyCursor;
	int enemyIndex;
	int selectFrame;
	public GameObject hitMark;
	public theAllSeeingScript gods;

	public delegate void ADelegate();
	/// <summary>
	/// Static, so one event is shared by every instance. OnEnable subscribes endCombat, so it has a
	/// listener while this component is enabled.
	/// </summary>
	public static event ADelegate turn;

	void Start () {
		nearEnemies = new GameObject[4];
		gods = GameObject.Find ("theRNGgods").GetComponent<theAllSeeingScript>();
		target = transform.position;
		moving = false;
		enemySelect = false;
	}

	void Update () {
		if (enemySelect == true)
		{
			// W cycles the selection backwards, wrapping 0 to 3 and skipping empty slots. Example:
			// slots [null, E, null, E] at index 1 go to 3. The inner loop needs at least one
			// filled slot.
			if (Input.GetKeyDown(KeyCode.W))
			{
				enemyIndex--;
				if (enemyIndex <= -1)
				{ 
					enemyIndex = 3;
				}
				if (nearEnemies[enemyIndex] == null)
				{
					while (nearEnemies[enemyIndex] == null)
					{
						enemyIndex--;
						if (enemyIndex <= -1)
						{ 
							enemyIndex = 3;
						}
					}
				}
				
			}
			if (Input.GetKeyDown(KeyCode.S))
			{
				enemyIndex++;
				if (enemyIndex >= 4)
				{ 
					enemyIndex = 0;
				}
				if (nearEnemies[enemyIndex] == null)
				{
					while (nearEnemies[enemyIndex] == null)
					{
						enemyIndex++;
						if (enemyIndex >= 4)
						{ 
							enemyIndex = 0;
						}
					}
				}
				
			}
			// The cursor follows the selected enemy every frame.
			enemyCursor.transform.position = nearEnemies[enemyIndex].transform.position;
			// The Return that opened the selection is not a strike, even if the panel updated first.
			if (Input.GetKeyDown(KeyCode.Return) && Time.frameCount != selectFrame)
			{
				hit ();
				enemySelect = false;
				confirmPanel.SetActive(false);
				Destroy (enemyCursor);

			}
			// Escape returns to the fight panel without spending a turn.
			if (Input.GetKeyDown(KeyCode.Escape))
			{
				confirmPanel.SetActive(false);
				fightPanel.SetActive(true);
				enemySelect = false;
				Destroy (enemyCursor);
				
			}
		}
		else if (inCombat == true) 
		{
			// Escape leaves combat and closes the panels without firing turn.
			if (Input.GetKeyDown(KeyCode.Escape))
			{
				endCombat();
			}
		}
		else if (moving == false && inCombat == false)
		{
			// GetKey repeats while a key is held. Once a step sets moving, later Go calls do
			// nothing until the lerp below finishes.
			if (Input.GetKey(KeyCode.W))
			{
				Go(0,1);
			}

			if (Input.GetKey(KeyCode.A))
			{
				Go (-1, 0);
			}

			if (Input.GetKey(KeyCode.S))
			{
				Go (0, -1);
			}

			if (Input.GetKey(KeyCode.D))
			{
				Go(1, 0);
			}
		}
		// moving clears within 0.05 on both x and y. A one-unit step leaves 0.8^n behind, so it
		// finishes after about 14 frames, since 0.8^14 ≈ 0.044.
		transform.position = Vector3.Lerp(transform.position, target, 0.2f);
		if (Mathf.Abs(transform.position.x - target.x) < .05f)
		{
			if (Mathf.Abs(transform.position.y - target.y) < .05f)
			{
				moving = false;
			}
		}
	}
	void OnEnable()
	{
		// Any action that fires turn also closes the fight and altar panels.
		turn += endCombat;
	}
	void OnDisable()
	{
		turn -= endCombat;
	}

	void endCombat ()
	{
		fightPanel.SetActive(false);
		altarPanel.SetActive(false);
		inCombat = false;
	}

	/// <summary>
	/// Checks the destination for an Enemy, then a Wall, then nothing. Only a Wall-tagged object
	/// with an unbroken altar opens the altar panel. Other walls block without spending a turn.
	/// </summary>
	void Go (float xCoord, float yCoord) 
	{
		if (moving == false) 
		{

			if (canSee(transform.position + new Vector3 (xCoord, yCoord), "Enemy")) 
			{
				fightPanel.SetActive (true);
				inCombat = true;
			}
			else if (canSee (transform.position + new Vector3(xCoord, yCoord), "Wall")) 
			{
				if ((findsAt(transform.position + new Vector3(xCoord, yCoord), "Wall")).GetComponent<altar>()
				    && findsAt(transform.position + new Vector3(xCoord, yCoord), "Wall").GetComponent<altar>().broken == false) {
					findsAt (transform.position + new Vector3(xCoord, yCoord), "Wall").GetComponent<altar>().beingUsed = true;
					altarPanel.SetActive(true);
					inCombat = true;
				}
			}
			else if (canSee (transform.position + new Vector3(xCoord, yCoord), "Wall") == false)
			{
				// target is updated before turn fires, so enemies acting in that turn see the
				// claimed tile in their Go check.
				target += new Vector3 (xCoord, yCoord);
				moving = true;
				turn();
			} 
		}
	 
	}

	void getEnemies ()
	{
		if (findsAt(transform.position + Vector3.up, "Enemy") != null)
		{
			nearEnemies[0] = findsAt(transform.position + Vector3.up, "Enemy");
		}
		else
		{
			nearEnemies[0] = null;
		}
		if (findsAt(transform.position + Vector3.right, "Enemy") != null)
		{
			nearEnemies[1] = findsAt(transform.position + Vector3.right, "Enemy");
		}
		else 
		{
			nearEnemies[1] = null;
		}
		if (findsAt(transform.position + Vector3.down, "Enemy") != null)
		{
			nearEnemies[2] = findsAt(transform.position + Vector3.down, "Enemy");
		}
		else 
		{
			nearEnemies[2] = null;
		}
		if (findsAt(transform.position + Vector3.left, "Enemy") != null)
		{
			nearEnemies[3] = findsAt(transform.position + Vector3.left, "Enemy");
		}
		else 
		{
			nearEnemies[3] = null;
		}
	}

	/// <summary>
	/// Same probe as canSee, but returns the hit object. It returns null when nothing is hit or the
	/// first collider has another tag.
	/// </summary>
	GameObject findsAt (Vector3 checkHere, string checkTag) 
	{
		Debug.DrawLine (checkHere + new Vector3(0, 0, 1), checkHere + new Vector3(0, 0, -1));
		RaycastHit hit; 
		if (Physics.Raycast(checkHere + new Vector3(0, 0, -1f), new Vector3(0, 0, 1), out hit)) {
			if (hit.collider.tag == checkTag) 
			{
				return hit.collider.gameObject;
			}
		}
		return null;
	}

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

	public void attack () 
	{
		print("going to attack");
		getEnemies ();
		confirmPanel.gameObject.SetActive(true);
		fightPanel.gameObject.SetActive(false);
		// Selection starts at the first filled slot, searching up, right, down and left in that
		// order.
		enemyIndex = 0;
		while (nearEnemies[enemyIndex] == null)
		{
			enemyIndex++;
		}
		enemyCursor = Instantiate(cursorPrefab, nearEnemies[enemyIndex].transform.position, Quaternion.identity) as GameObject;
		enemySelect = true;
		selectFrame = Time.frameCount;
	}

	public void hit () 
	{
		// Both arguments are ints, so this is the integer Random.Range, giving 0–99.
		float roll = Random.Range(0, 100);
		// It hits when roll < luck + luckBoost, and crits only on rolls of 71–99. Example: luck 1
		// with no boost hits only on 0. A boost of 100 always hits and crits 29% of the time, for
		// double attack damage.
		if (roll < gods.luck + gods.luckBoost) {
			if (roll > 70)
			{
				nearEnemies[enemyIndex].GetComponent<enemy>().takeDamage(gods.attack * 2, true);
			}
			else
			{
				nearEnemies[enemyIndex].GetComponent<enemy>().takeDamage(gods.attack);
			}
		}
		// The boost is spent on every attempt, hit or miss.
		gods.luckBoost = 0;
		turn();
	}

	public void pray () 
	{
		// The boost equals the current karma. Example: karma 50 with luck 1 gives a 51% hit chance
		// on the next attack, and costs 2 karma.
		gods.luckBoost = gods.karma;
		gods.karma -= 2;
		turn();
	}

	public void sacrifice () 
	{
		// Karma drops by 10, floored at 0. Paying 1 health sets a full boost.
		if (gods.karma > 0) {
			gods.karma -= 10;
		}
		if (gods.karma < 0)
		{
			gods.karma = 0;
		}
		takeDamage (1);
		gods.luckBoost = 100;
		turn();
	}

	public void worship () 
	{
		// Adds only while karma is below 70, so worship alone tops out at 74.
		if (gods.karma < 70)
		{ 
			gods.karma += 5;
		}
		turn();
	}
	public void repent () 
	{
		// Below 30, karma jumps to 50. Otherwise it gains 20 with no cap.
		if (gods.karma < 30)
		{ 
			gods.karma = 50;
		}
		else
		{
			gods.karma += 20;
		}
		turn();
	}
	public void ask () 
	{
		gods.health += 10;
		// Heals 10, capped at initialHealth.
		if (gods.health > gods.initialHealth) {
			gods.health = gods.initialHealth;
		}
		turn();
	}
	public void curse () 
	{
		// Karma 0 makes theAllSeeingScript.Update pin health to 1 and set attack 5 with a full
		// boost every frame.
		gods.karma = 0;
		turn();
	}

	public void takeDamage (int damage) 
	{
		gods.health -= damage; 
		// Only health below zero loads mainMenu, so exactly 0 health survives. The red marker is
		// still spawned after the load call.
		if (gods.health < 0) {
			SceneManager.LoadScene("mainMenu");
		}
		GameObject temp = (GameObject)Instantiate(hitMark, transform.position + Vector3.back, Quaternion.identity);
		temp.GetComponent<hitIndication>().damage = damage;
		temp.GetComponent<hitIndication>().textColor = new Color32(242,25,25,255);
	}
}
