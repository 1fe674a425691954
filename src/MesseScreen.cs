using UnityEngine;

public class MesseScreen : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Any Fire1 press leaves this screen for Hill_01.
        if (Input.GetButtonDown("Fire1"))
            Application.LoadLevel("Hill_01");
    }
}
