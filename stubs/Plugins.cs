// Stands in for two plug-ins whose namespaces MySentManager names but uses nothing from:
// PersonalWeixin (the WeChat login plug-in) and WindFall. A namespace needs a type to exist.
namespace PersonalWeixin
{
    internal static class PluginMarker { }
}

namespace WindFall
{
    internal static class PluginMarker { }
}
