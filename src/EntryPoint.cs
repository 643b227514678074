/*
 * Startup and shutdown for a front-office plugin. The constructor configures Serilog, initializes
 * the plugin context and view session, then passes a shared stack to the licensed plugin's Run,
 * which may push disposables onto it. Dispose reverses this: it stops the plugin, disposes the
 * stacked items last-pushed-first, shuts down the view session and flushes the logger. Startup
 * errors are logged to the host log and not rethrown, so construction still finishes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Awesome.Iiko.ViewSession;
using Plugin.Extension;
using Resto.Front.Api;
using Resto.Front.Api.Attributes;
using Serilog;
using PluginWithLicense = Plugin.MtsPremium.Plugin;
using Serilog.Events;

namespace Plugin
{
    [PluginLicenseModuleId(21016318)]
    public sealed class EntryPoint : IFrontPlugin, IDisposable
    {
        private readonly Stack<IDisposable> subscriptions;

        public EntryPoint()
        {
            // Created before the try block so Dispose can always walk the stack, even when startup
            // failed partway.
            subscriptions = new Stack<IDisposable>();
            try
            {
                // Must run first: the Serilog logger is set here, and the warning below relies on
                // it.
                InitializeComponents();
                ViewSession.Initialize();
                PluginWithLicense.Run(subscriptions);
                Log.Warning("Start project:{ProjectName}, version:{ReleaseVersion}, env:{ReleaseType}", "iiko-mts-premium", "0.3.5", "dev");
            }
            catch (Exception e)
            {
                // Uses the host log rather than Serilog, because the failure may have happened
                // before Serilog was configured.
                PluginContext.Log.Error(e.Message, e);
            }
        }

        private void InitializeComponents()
        {
            InitializeLogger();
            MtsPremium.PluginContext.Initialize();
        }

        private static void InitializeLogger()
        {
            const int sentryBreadcrumbMaxValue = 300;
            
            var version = "0.3.5";
            var envName = "dev";
            
            Log.Logger = new LoggerConfiguration()
            .Enrich.WithProperty("ProjectName", "iiko-mts-premium")
            .Enrich.WithProperty("SourceName", "plugin")
            .Enrich.WithProperty("ReleaseVersion", version)
            .Enrich.WithProperty("ReleaseType", envName)
            .WriteTo.Sentry(item =>
            {
                // See: https://docs.sentry.io/platforms/dotnet/guides/serilog/configuration/options/
                item.Dsn = "https://public_key@sentry.example/0";
                item.SendDefaultPii = true;
                item.StackTraceMode = Sentry.StackTraceMode.Enhanced;
                item.MaxBreadcrumbs = sentryBreadcrumbMaxValue;
                item.Environment = envName;
                item.Release = version;
                // Information and above become breadcrumbs, but only Warning and above are sent as
                // events, which is why the start message is logged as a warning.
                item.MinimumBreadcrumbLevel = LogEventLevel.Information;
                item.MinimumEventLevel = LogEventLevel.Warning;
                item.DefaultTags.Add("ProjectName", "iiko-mts-premium");
                item.DefaultTags.Add("SourceName", "plugin");
                item.DefaultTags.Add("ReleaseVersion", version);
                item.DefaultTags.Add("ReleaseType", envName);
                // Reads terminal and restaurant from the host while the logger is built; if that
                // call throws, logger setup fails and the constructor's catch handles it.
                AddIikoTags(item);
            })
            .WriteTo.IikoSink()
            .CreateLogger();
        }

        private static void AddIikoTags(Sentry.Serilog.SentrySerilogOptions item)
        {
            var terminal = PluginContext.Operations.GetHostTerminal();
            item.DefaultTags.Add("TerminalId", terminal.Id.ToString());
            item.DefaultTags.Add("TerminalName", terminal.Name);
            var hostRestaurant = PluginContext.Operations.GetHostRestaurant();
            item.DefaultTags.Add("RestaurantName", hostRestaurant.Name);
            item.DefaultTags.Add("DepartmentCode", hostRestaurant.DepartmentCode);
        }

        public void Dispose()
        {
            try
            {
                // A COM-object exception here is ignored silently; any other error is logged and
                // teardown continues.
                PluginWithLicense.Stop();
            }
            catch (System.Runtime.InteropServices.InvalidComObjectException)
            {
            }
            catch (Exception e)
            {
                PluginContext.Log.Error(e.Message, e);
            }

            // Each disposal has its own try, so one failing item does not stop the rest from being
            // disposed.
            while (subscriptions.Any())
                try
                {
                    subscriptions.Pop().Dispose();
                }
                catch (System.Runtime.InteropServices.InvalidComObjectException)
                {
                }
                catch (Exception e)
                {
                    PluginContext.Log.Error(e.Message, e);
                }

            try
            {
                ViewSession.Shutdown();
            }
            catch (Exception e)
            {
                PluginContext.Log.Error(e.Message, e);
            }

            // After this Serilog output is flushed and closed, so the final message goes through
            // the host log.
            Log.CloseAndFlush();
            PluginContext.Log.Info("Plugin stopped.");
        }
    }
}
