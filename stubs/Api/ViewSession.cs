// Stand-in for Awesome.Iiko.ViewSession, the library that hosts the plug-in's windows: it only logs its start and end.
using Serilog;

namespace Awesome.Iiko.ViewSession
{
    public static class ViewSession
    {
        public static void Initialize() => Log.Information("View session started");

        public static void Shutdown() => Log.Information("View session ended");
    }
}
