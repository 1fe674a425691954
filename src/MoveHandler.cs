/*
 * Marker component; SetHandler recognises a clickable move handle by its presence.
 */
using UnityEngine;

public class MoveHandler : MonoBehaviour {

		void Start ()
		{
	
		}

		void Update ()
		{
	
		}
}
