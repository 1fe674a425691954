using UnityEngine;

/// <summary>
/// This has no behaviour of its own, so attaching it changes nothing at run time.
/// </summary>
public class AirStream : MonoBehaviour {
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
