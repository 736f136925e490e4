// Stands in for namespaces the scripts import (`using`) but name nothing from: HOTween, BestHTTP,
// Memphis, GalmeTo.Net, Kingdom, Constant, weibo4net, KGFUtils, KGFTools, KGFAPI. C# needs a
// namespace to hold at least one type before it can be imported, so each gets one internal,
// unused placeholder type.
namespace Holoville.HOTween
{
    internal static class Placeholder { }
}

namespace Holoville.HOTween.Core
{
    internal static class Placeholder { }
}

namespace BestHTTP
{
    internal static class Placeholder { }
}

namespace Memphis
{
    internal static class Placeholder { }
}

namespace GalmeTo.Net
{
    internal static class Placeholder { }
}

namespace Kingdom
{
    internal static class Placeholder { }
}

namespace Constant
{
    internal static class Placeholder { }
}

namespace weibo4net.Core
{
    internal static class Placeholder { }
}

namespace weibo4net.Entities
{
    internal static class Placeholder { }
}

namespace weibo4net.Request
{
    internal static class Placeholder { }
}

namespace KGFUtils
{
    internal static class Placeholder { }
}

namespace KGFUtils.Settings
{
    internal static class Placeholder { }
}

namespace KGFUtils.Asset.AssetBundles
{
    internal static class Placeholder { }
}

namespace KGFTools
{
    internal static class Placeholder { }
}

namespace KGFAPI
{
    internal static class Placeholder { }
}
