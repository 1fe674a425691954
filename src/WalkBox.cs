/*
 * Marks a one-unit box: SetActive toggles its collider and renderer together, the gizmo is red
 * while the collider is on, and charBeneath holds an entity.
 */
using UnityEngine;

public class WalkBox : MonoBehaviour {
	public GameEntity charBeneath;
	
	void OnDrawGizmos()
	{
		if(GetComponent<Collider>().enabled)
			Gizmos.color = Color.red;
		
		Gizmos.DrawWireCube(transform.position, 
		                    new Vector3(1,1,1));
	}
	public void SetActive(bool _input){
		
		GetComponent<Collider>().enabled = _input;
		GetComponent<Renderer>().enabled = _input;
	}
	
	public void SetCharBeneath(GameEntity _char){
		charBeneath = _char;
	}
}
