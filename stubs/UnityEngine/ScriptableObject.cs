// Stand-in for UnityEngine.ScriptableObject: a data asset that lives outside any scene (the game's
// LokaAssets font set derives from it); the player creates it with new.
namespace UnityEngine
{
    public class ScriptableObject : Object { }
}
