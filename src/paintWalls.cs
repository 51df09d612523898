/*
 * Also runs in the editor. Each Update where a ray from z = -1 along +z hits nothing spawns a wall
 * prefab at this position.
 */
using UnityEngine;

[ExecuteInEditMode]
public class paintWalls : MonoBehaviour {
	public GameObject wall;

	void Update () {
		RaycastHit hit;
		if (!Physics.Raycast(transform.position + new Vector3(0, 0, -1f), new Vector3(0, 0, 1), out hit)) {
			Instantiate(wall, gameObject.transform.position, Quaternion.identity);
		}
	}
}
