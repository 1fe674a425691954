using UnityEngine;

using DG.Tweening;

public class MightyOne : MonoBehaviour {

    LazyOne[] allLazies;

	// Use this for initialization
	void Start () {
        // Cached once, so LazyOnes spawned later are not moved.
        allLazies = FindObjectsOfType<LazyOne>();
	}
	
	// Update is called once per frame
	void Update () {

        if (Input.GetKeyDown(KeyCode.F))
        {
            foreach(LazyOne lazy in allLazies)
            {
                lazy.MoveMeInstantly(Vector3.left);
            }

            // Runs once, after every LazyOne has moved; needs at least one LazyOne present at
            // Start.
            allLazies[0].UpdateAllBlowings();
        }

	}
}
