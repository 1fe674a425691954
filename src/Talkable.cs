/*
 * Shows or hides an optional highlight object to mark selection; it starts hidden, and calls do
 * nothing when no highlight is assigned.
 */
using UnityEngine;

public class Talkable : MonoBehaviour {

    public GameObject highlight;

	// Use this for initialization
	void Start () {
        SelectMe(false);
	}


    public void SelectMe(bool _input)
    {
        if(highlight == null)
        {
            return;
        }
        highlight.SetActive(_input);
    }

}
