/*
 * Slides this object along x with the horizontal axis, wrapping past ±20 to the other end. It sets
 * its z position and yaw to the same cosine-shaped value of x.
 */
using UnityEngine;

public class WorldCubePos : MonoBehaviour {
    public float speed = 30f;
    public float factor = 20f;
    public float factor2 = 0.2f;
    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
        // At x = 0 this is -factor, so -20 with defaults.
        float angle = -Mathf.Cos(Mathf.Abs(this.transform.position.x) * factor2) * factor;

        float newX = transform.position.x + Input.GetAxis("Horizontal") * Time.deltaTime * speed;

        // When wrapping, that frame's input movement is dropped.
        if (transform.position.x > 20)
        {
            newX = -20f;
        }

        else if(transform.position.x < -20)
        {
            newX = 20f;
        }


        this.transform.position = new Vector3(newX, transform.position.y, angle);
        this.transform.eulerAngles = new Vector3(0, angle, 0);
    }
}
