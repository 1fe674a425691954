// Stand-in for the namespace Ew (an unknown asset-store library). WorldSelectButton and WorldSelectBonus
// only write `using Ew;` and use nothing from it; a namespace exists for the compiler only through a type.
namespace Ew
{
    /// <summary>Namespace holder only: nothing in src uses a type of Ew.</summary>
    static class NamespaceHolder { }
}
