/*
 * Spawns a copy of the DevTools prefab when the scene starts.
 */
using UnityEngine;

public class DevToolsDummy : MonoBehaviour {
	public DevTools devToolsPrefab;

	void Start() {
		Instantiate(devToolsPrefab);
	}
}
