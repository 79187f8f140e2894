// Stand-in for Wwise's AK.Wwise namespace, which src imports but calls nothing from: one internal type keeps the namespace.
namespace AK.Wwise
{
    internal static class Library
    {
    }
}
