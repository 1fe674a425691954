// Stand-in for the namespace TimeExceptionSystem.ObjectPooling (an unknown pooling library). XmlSaver only
// writes `using TimeExceptionSystem.ObjectPooling;` and uses nothing from it.
namespace TimeExceptionSystem.ObjectPooling
{
    /// <summary>Namespace holder only: nothing in src uses a type of this namespace.</summary>
    static class NamespaceHolder { }
}
