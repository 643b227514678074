/*
 * Checks what reaches the host log: each test points the static Resto.Front.Api.PluginContext at a
 * HostLog over this instance's StringWriter, then compares the lines written. Because that context
 * is shared, test parallelization is switched off for the assembly.
 */
using Plugin;
using Plugin.Extension;
using Resto.Front.Api;
using Serilog;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class EntryPointTests
{
    private readonly StringWriter hostLog = new StringWriter();

    /// <summary>
    /// Splits on the newline that WriteLine adds and drops empty pieces, so the trailing newline
    /// leaves no blank last line.
    /// </summary>
    private string[] Lines() => hostLog.ToString().Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries);

    private void Host(IOperationService operations)
    {
        PluginContext.Log = new HostLog(hostLog);
        PluginContext.Operations = operations;
    }

    [Fact]
    public void StartAndUnloadReachTheHostLogInOrder()
    {
        Host(new HostOperations("Bar 1", "Cafe", "D-07"));
        new EntryPoint().Dispose();
        // The view session has to wrap the module, starting before Run and ending after Stop, with
        // "Plugin stopped." last; Serilog renders the string terminal name in quotes.
        Assert.Equal(new[]
        {
            "INFO View session started",
            "INFO Module started on terminal \"Bar 1\"",
            "WARN Start project:\"iiko-mts-premium\", version:\"0.3.5\", env:\"dev\"",
            "INFO Module stopped",
            "INFO View session ended",
            "INFO Plugin stopped.",
        }, Lines());
    }

    [Fact]
    public void FailingHostIsLoggedAndUnloadStillEnds()
    {
        Host(new FailingOperations());
        var plugin = new EntryPoint();
        // The constructor has to log the host failure instead of throwing, or the test fails
        // before Dispose is reached.
        Assert.Contains("ERROR host unavailable", hostLog.ToString());
        plugin.Dispose();
        Assert.Equal("INFO Plugin stopped.", Lines()[^1]);
    }

    [Fact]
    public void IikoSinkWritesEachLevelToTheHostLog()
    {
        // Null operations are enough here, since the sink only uses PluginContext.Log.
        Host(null);
        using (var logger = new LoggerConfiguration().WriteTo.IikoSink().CreateLogger())
        {
            logger.Information("paid {Sum}", 5);
            logger.Warning("slow");
            logger.Error(new InvalidOperationException("broken"), "failed");
        }
        Assert.Equal(new[] { "INFO paid 5", "WARN slow", "ERROR failed: System.InvalidOperationException: broken" }, Lines());
    }

    private sealed class FailingOperations : IOperationService
    {
        public ITerminal GetHostTerminal() => throw new InvalidOperationException("host unavailable");
        public IRestaurant GetHostRestaurant() => throw new InvalidOperationException("host unavailable");
    }
}
