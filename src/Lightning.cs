/*
 * Flashes a lightning sprite at random spots in the distance ahead of the main camera and plays
 * thunder there.
 */
using UnityEngine;

public class Lightning : MonoBehaviour {

	private Transform camera;
    private float lastStrike;
	private tk2dSpriteAnimator animator;
	private Vector2 minMaxX = new Vector2(-30f, 30f);
	private Vector2 minMaxY = new Vector2(-2f, 12f);
	private float betweenStrikeTime = 2f;
	
	void Start () {
		this.camera = Camera.main.transform;//get main camera - player's camera
		this.animator = GetComponentInChildren<tk2dSpriteAnimator>();
	}

	void Update () {
		// One roll every 2 seconds, with 20 of 100 values striking, so about a 20% chance. The
		// timer resets whether or not a strike happens, so there is at most one strike per 2
		// seconds.
		if (Time.time - this.lastStrike >= this.betweenStrikeTime) {
            if(Random.Range(0, 100) < 20 ) {
                Strike();
            }
            this.lastStrike = Time.time;
        }		
	}
    

    private void Strike () {

        this.animator.Play();

        float randomDistance = Random.Range(this.minMaxX.x, this.minMaxX.y);//goes left and right

        float distanceForBack = 70f;

        // 70 units along the camera's forward axis, shifted along its left axis by -30 to 30
        // (negative goes right), then 20 world units up.
        this.transform.position = this.camera.TransformDirection(Vector3.forward)* distanceForBack + this.camera.transform.position + this.camera.TransformDirection(Vector3.left) * randomDistance + Vector3.up * 20f;

        AudioController.Play("Thunder", this.transform.position, null);

    }


}
