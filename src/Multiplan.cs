/*
 * Each frame, moves the object opposite to the camera's movement since the last frame, scaled by
 * amount and deltaTime.
 */
using UnityEngine;

public class Multiplan : MonoBehaviour {

	public float amount = 10;
	private Vector3 startOffset;
	private Vector3 camOldPos;
	private Vector3 camNewPos;
	private Vector3 camMoveDir;

	private void Start()
	{
		camOldPos = Camera.main.transform.position;
	}

	private void Update()
	{
		camMoveDir = camOldPos - Camera.main.transform.position;
		camOldPos = Camera.main.transform.position;

		transform.position +=  camMoveDir * Time.deltaTime * amount;
	}


}
