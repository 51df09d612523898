/*
 * Handles a vertical menu of attack options. W and S move the selection, Return runs the selected
 * option's attackText, and every frame the arrow moves to the selected option's height.
 */
using UnityEngine;
using UnityEngine.UI;

public class attackPanel : MonoBehaviour {
	public RectTransform arrow;
	public RectTransform[] options;
	public float offset;
	int index;

	// Use this for initialization
	void Start () {
		index = 0;
	}
	
	// Update is called once per frame
	void Update () {
	
		// The index is kept within 0 to options.Length-1, so presses past either end of the menu
		// are ignored.
		if (Input.GetKeyDown(KeyCode.W) && index > 0) { 
			index -= 1; 
		}

		if (Input.GetKeyDown(KeyCode.S) && index < options.Length-1) {
			index += 1; 
		}

		if (Input.GetKeyDown(KeyCode.Return)) {
			options[index].gameObject.GetComponent<attackText>().executeAttack(); 

		}

		arrow.position = new Vector3(arrow.position.x, options[index].position.y, 0); 
	}
}
