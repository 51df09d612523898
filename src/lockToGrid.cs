/*
 * Snaps the object's position to whole numbers on every axis, only in frames where Time.time is
 * exactly 0. ExecuteInEditMode also runs this in the editor.
 */
using UnityEngine;

[ExecuteInEditMode]
public class lockToGrid : MonoBehaviour {
	
	// Update is called once per frame
	void Update () {
		if (Time.time == 0) { 
			transform.position = new Vector3(Mathf.RoundToInt(transform.position.x), 
			                                 Mathf.RoundToInt(transform.position.y), 
			                                 Mathf.RoundToInt(transform.position.z));
		}
	}
}
