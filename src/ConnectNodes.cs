/*
 * At start, finds every level node and lays a line of dots from each node to each of its next
 * neighbours.
 */
using UnityEngine;

public class ConnectNodes : MonoBehaviour {

	public GameObject connectionDot;

	private LevelSelectNode[] allNodes;

	private void Start()
	{
		allNodes = FindObjectsOfType<LevelSelectNode> ();

		foreach (LevelSelectNode node in allNodes) 
		{
			foreach (LevelSelectNode next in node.nextNeigbours) 
			{
				ConnectTwoPoints (node.transform.position, next.transform.position);
			}

		}
	}

	void ConnectTwoPoints(Vector3 p01, Vector3 p02)
	{
		float distanceOfDots = 1f;
		Vector3 direction = Vector3.Normalize ( p02 - p01);
		// Rounds down: points 3.7 units apart give 3 dots at 0, 1 and 2 units, so one sits on p01
		// and none on p02; identical points give no dots.
		int stepCount = (int)Mathf.Floor (Vector3.Distance (p01, p02) / distanceOfDots);
		for (int i = 0; i < stepCount; i++) 
		{
			Vector3 newDotPos = p01 + direction * i * distanceOfDots;
			Instantiate (connectionDot, newDotPos, Quaternion.identity);
		}
	}


}
