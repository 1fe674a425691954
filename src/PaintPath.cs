using UnityEngine;

/// <summary>
/// Empty behaviour: Start and Update have no effect.
/// </summary>
public class PaintPath : MonoBehaviour 
{


	// Use this for initialization
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
}
