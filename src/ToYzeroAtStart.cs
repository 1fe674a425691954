/*
 * Drops its object onto the y = 0 plane in Awake, keeping x and z.
 */
using UnityEngine;

public class ToYzeroAtStart : MonoBehaviour {

		void Awake ()
		{
				transform.position = new Vector3 (transform.position.x, 0, transform.position.z);
		}

	
		void Update ()
		{
	
		}
}
