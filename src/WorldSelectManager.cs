/*
 * Component whose Start and Update hooks contain no code.
 */
using UnityEngine;

public class WorldSelectManager : MonoBehaviour {

	void Start () {
		
	}
	
	void Update () {
		
	}
}
