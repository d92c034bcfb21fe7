// Stand-in for the SampleClassLibrary.Proxies namespace, which GameManager and LeaderBoard name
// in a using but call nothing of. A namespace with no type is not seen from another assembly, so
// it holds one internal marker type.
namespace SampleClassLibrary.Proxies
{
    internal static class Marker
    {
    }
}
