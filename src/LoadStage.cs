/*
 * Loads the scene named in levelToLoad, WorldMap_02 by default, as soon as it starts.
 */
using UnityEngine;

public class LoadStage : MonoBehaviour {

    public string levelToLoad = "WorldMap_02";

	void Start () {
        Application.LoadLevel(levelToLoad);
	}


	void Update () {
	
	}
}
