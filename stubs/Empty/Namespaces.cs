// Stand-in for packages the game imports but uses nothing from (MasterAudio, SimpleJSON, SuperScrollView):
// their namespaces, empty.
namespace DarkTonic.MasterAudio
{
    internal class NamespaceMarker
    {
    }
}

namespace SimpleJSON
{
    internal class NamespaceMarker
    {
    }
}

namespace SuperScrollView
{
    internal class NamespaceMarker
    {
    }
}
