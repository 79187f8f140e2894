// Stand-in for the Rewired namespaces (and the rebinding demo's DemoUtils) that src imports but calls nothing from: one internal type keeps each namespace.
namespace Rewired.UI
{
    internal static class Library
    {
    }
}

namespace Rewired.UI.ControlMapper
{
    internal static class Library
    {
    }
}

namespace Rewired.Data
{
    internal static class Library
    {
    }
}

namespace Rewired.Controllers
{
    internal static class Library
    {
    }
}

namespace DemoUtils
{
    internal static class Library
    {
    }
}
