/*
 * Spawns the InputManager prefab on Awake only when the scene has none.
 */
using UnityEngine;

public class InputInstance : MonoBehaviour
{
    public InputManager _inputManager;

    private void Awake()
    {
        if (!FindObjectOfType<InputManager>())
        {
            Instantiate(_inputManager);
        }
    }
}
