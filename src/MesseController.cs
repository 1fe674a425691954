using UnityEngine;

public class MesseController : MonoBehaviour {

    float lastClick;
    float maxTimeBeforeReset = 300f;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
        // timeSinceLevelLoad restarts per scene, so the 300 s idle timer counts from load until
        // the first click.
        if(Time.timeSinceLevelLoad - lastClick > maxTimeBeforeReset)
        {
            Application.LoadLevel("MesseIdle");
        }
        if (Input.GetButtonDown("Fire1"))
        {
            lastClick = Time.timeSinceLevelLoad;
        }
	}
}
