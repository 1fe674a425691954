using UnityEngine;

/// <summary>
/// Both Unity callbacks have empty bodies, so this component does nothing.
/// </summary>
public class Left : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
