using UnityEngine;
using UnityEngine.UI;

public class HUD : MonoBehaviour {
	public Image healthBar;
	public Image karmaBar;
	public Image critBar;
	theAllSeeingScript gods;

	// Use this for initialization
	void Start () {
		gods = GameObject.Find ("theRNGgods").GetComponent<theAllSeeingScript>();
	}
	
	// Update is called once per frame
	void Update () {
		// The multiply by 1f forces float division, so for example 15 of 20 health fills 0.75 of
		// the bar.
		healthBar.fillAmount = (1f * gods.health) / gods.initialHealth;
		// Karma is shown on a 0 to 100 scale, so karma 50 fills half the bar.
		karmaBar.fillAmount = (1f * gods.karma) / 100;
		// Luck plus luckBoost is read as a percentage hit chance, so luck 1 plus boost 49 fills
		// half the bar.
		critBar.fillAmount = ((1f * gods.luck) + gods.luckBoost) / 100;
	}
}
