/*
 * A floating damage number. Start shifts it by up to half a unit on x and y, then colours and
 * fills the TextMesh, with crits prefixed by "Crit!". Update drifts it upward and destroys it
 * after 61 frames, counted in frames rather than time.
 */
using UnityEngine;

public class hitIndication : MonoBehaviour {
	TextMesh content;
	public bool crit;
	public Color textColor;
	public int damage;
	int lifetime;
	// Use this for initialization
	void Start () {
		transform.position += new Vector3(Random.value - .5f, Random.value - .5f, 0);
		lifetime = 0;
		content = gameObject.GetComponent<TextMesh>();
		content.color = textColor;
		if (crit)
		{
			content.text = "Crit!\n" + damage;
		}
		else
		{
			content.text = "" + damage;
		}
	}
	
	// Update is called once per frame
	void Update () {
		transform.Translate(0, .02f, 0);
		lifetime++;
		if (lifetime > 60) 
		{
			Destroy(gameObject);
		}
	}
}
