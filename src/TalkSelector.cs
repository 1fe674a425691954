using UnityEngine;

public class TalkSelector : MonoBehaviour {

    Transform target;
	// Use this for initialization
	void Start () {
	
	}
	

	// Update is called once per frame
	void Update () {
        if (target)
        {
            // Covers half the remaining distance each frame, so the speed depends on the frame
            // rate.
            transform.position = Vector3.Lerp(transform.position, target.position, 0.5f);
        }
	
	}

    public void SetTarget(Transform _target)
    {
        target = _target;
    }
}
