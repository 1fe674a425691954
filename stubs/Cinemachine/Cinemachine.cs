// Stand-in for Unity's Cinemachine package. LevelSelectManager only writes `using Cinemachine;` and uses
// nothing from it.
namespace Cinemachine
{
    /// <summary>Namespace holder only: nothing in src uses a Cinemachine type.</summary>
    static class NamespaceHolder { }
}
