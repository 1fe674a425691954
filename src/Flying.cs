using UnityEngine;

public class Flying : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        RaycastHit hit;
        // Every frame, logs the surface normal of anything up to 100 units ahead along local
        // forward.
        if (Physics.Raycast(transform.position, transform.TransformDirection(Vector3.forward), out hit, 100.0f))
        {
            Debug.Log(hit.normal);
        }
    }
}
