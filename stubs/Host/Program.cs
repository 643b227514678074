// Stand-in for the iikoFront host: sets its side of Resto.Front.Api, asks its licence server for the plug-in's module,
// and loads the plug-in only when the module is granted.
using System.Reflection;
using Resto.Front.Api;
using Resto.Front.Api.Attributes;

PluginContext.Log = new HostLog(Console.Out);
PluginContext.Operations = new HostOperations(args[0], args[1], args[2]);
var moduleId = typeof(Plugin.EntryPoint).GetCustomAttribute<PluginLicenseModuleIdAttribute>().ModuleId;
if (!LicenseServer.Grants(moduleId))
{
    PluginContext.Log.Warn($"Module {moduleId} is not licensed; the plug-in is not loaded.");
    return;
}
using (new Plugin.EntryPoint())
    Console.ReadLine();

// Stand-in for the licence server: it refuses every module.
static class LicenseServer
{
    public static bool Grants(int moduleId) => false;
}

public sealed class HostLog(TextWriter writer) : ILog
{
    public void Info(string message) => writer.WriteLine($"INFO {message}");
    public void Warn(string message) => writer.WriteLine($"WARN {message}");
    public void Error(string message, Exception exception) => writer.WriteLine($"ERROR {message}: {exception}");
}

public sealed class HostOperations(string terminalName, string restaurantName, string departmentCode) : IOperationService
{
    private readonly Terminal terminal = new(Guid.NewGuid(), terminalName);

    public ITerminal GetHostTerminal() => terminal;
    public IRestaurant GetHostRestaurant() => new Restaurant(restaurantName, departmentCode);
}

public sealed record Terminal(Guid Id, string Name) : ITerminal;
public sealed record Restaurant(string Name, string DepartmentCode) : IRestaurant;
