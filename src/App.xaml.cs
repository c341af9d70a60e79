/*
 * Sets up the application before any window exists: it registers shared services in the Splat
 * locator, switches both UI and formatting culture to Thai when the saved configuration asks for
 * it, and maps views to view models by scanning the assembly. It then points Serilog at debug
 * output and, for errors only, the Windows Application event log, and routes Splat logging into
 * Serilog. On exit the settings are saved synchronously.
 */
using System.Globalization;
using System.Reactive.Linq;
using System.Windows;
using TelbeRia.Models;
using TelbeRia.Services;
using TelbeRia.ViewModels;
using TelbeRia.Views;
using ReactiveUI;
using Serilog;
using Serilog.Core;
using Serilog.Events;
using Serilog.Sinks.EventLog;
using Splat;
using Splat.Serilog;
using ILogger = Serilog.ILogger;
using LogLevel = Splat.LogLevel;

namespace TelbeRia;

public partial class App
{
    private readonly SettingService settingService; 
    
    public App()
    {
        Locator.CurrentMutable.RegisterConstant(new SettingService());
        // The same instance registered just above is kept in a field so OnExit can save it.
        settingService = Locator.Current.GetService<SettingService>()!;
        if (settingService.Configuration.Language == Languages.Thai)
        {
            CultureInfo.CurrentUICulture = CultureInfo.GetCultureInfo("th-TH");
            CultureInfo.CurrentCulture = CultureInfo.GetCultureInfo("th-TH");
        }
        Locator.CurrentMutable.RegisterConstant(new DialogService());
        Locator.CurrentMutable.RegisterConstant(new NavigationService());
        Locator.CurrentMutable.RegisterConstant(new NfcReaderService());
        Locator.CurrentMutable.RegisterViewsForViewModels(System.Reflection.Assembly.GetCallingAssembly());
        // SettingPageBase can't be abstract, as its XAML root carries a name, so the scan above
        // registers it after SettingPage; the router must find the page itself.
        Locator.CurrentMutable.Register<IViewFor<SettingViewModel>>(() => new SettingPage());

        Log.Logger = new LoggerConfiguration()
            .WriteTo.Debug(LogEventLevel.Verbose, "[{Timestamp:HH:mm:ss} {Level:u3}] {Message:lj}{NewLine}{Exception}")
            .WriteTo.EventLog("Application", restrictedToMinimumLevel: LogEventLevel.Error)
            .CreateLogger();
        
        // Runs after Log.Logger is assigned, so Splat log calls reach the logger configured above.
        Locator.CurrentMutable.UseSerilogFullLogger();
    }

    protected override void OnExit(ExitEventArgs e)
    {
        // Saved before base.OnExit, so settings are written before shutdown continues.
        settingService.SaveSettingBlocking();
        base.OnExit(e);
    }
}
