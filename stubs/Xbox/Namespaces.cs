// Stand-in for the Xbox libraries whose namespaces src imports but calls nothing from: one internal type keeps each namespace.
namespace XB1
{
    internal static class Library
    {
    }
}

namespace XboxOneCommon
{
    internal static class Library
    {
    }
}

namespace MultiplayerImport
{
    internal static class Library
    {
    }
}

namespace GameChat2
{
    internal static class Library
    {
    }
}

namespace Microsoft.Xbox
{
    internal static class Library
    {
    }
}
