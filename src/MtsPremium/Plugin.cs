using System;
using System.Collections.Generic;
using Serilog;

namespace Plugin.MtsPremium
{
    /// <summary>
    /// The licensed module. The host subscriptions it makes go onto the plug-in's stack.
    /// </summary>
    internal static class Plugin
    {
        public static void Run(Stack<IDisposable> subscriptions) =>
            Log.Information("Module started on terminal {TerminalName}", PluginContext.Terminal.Name);

        public static void Stop() => Log.Information("Module stopped");
    }
}
