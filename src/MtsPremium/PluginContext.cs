using Resto.Front.Api;

namespace Plugin.MtsPremium
{
    internal static class PluginContext
    {
        /// <summary>
        /// The host terminal the module runs on.
        /// </summary>
        public static ITerminal Terminal { get; private set; }

        public static void Initialize() => Terminal = Resto.Front.Api.PluginContext.Operations.GetHostTerminal();
    }
}
