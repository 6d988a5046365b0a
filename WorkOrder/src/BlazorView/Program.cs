using System;
using System.IO;
using System.Reactive;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Serilog;
using Toolbelt.Blazor.HotKeys2;
using WorkOrder.Ext;
using WorkOrder.Services;
using WorkOrder.ViewModels;

namespace WorkOrder.BlazorView;

public static class Program
{
    /// <summary>
    /// Starts the C3 device manager: App (the router with MainLayout) in AppWebView, served on
    /// 127.0.0.1 (address from the first argument or WORKORDER_C3_URL, default http://127.0.0.1:5090);
    /// a browser on this machine shows it. Exit in the app stops the program.
    /// </summary>
    public static void Main(string[] args)
    {
        var url = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("WORKORDER_C3_URL");
        if (string.IsNullOrEmpty(url)) url = "http://127.0.0.1:5090";

        Log.Logger = new LoggerConfiguration()
            .WriteTo.Console()
            .WriteTo.File(Path.Combine(AppContext.BaseDirectory, "logs", "log.txt"), rollingInterval: RollingInterval.Day)
            .CreateLogger();

        var app = Build(url, new MainWindowViewModel());
        Log.Information("C3 device manager at {Url}", url);
        app.Run();
        Log.CloseAndFlush();
    }

    /// <summary>
    /// App in AppWebView at url, with the program's services; the main window's Exit stops it.
    /// </summary>
    public static WebApplication Build(string url, MainWindowViewModel mainWindow)
    {
        var webView = new AppWebView { HostPage = "wwwroot/index.html" };
        webView.RootComponents.Add<App>("#app");
        var app = webView.Build(url, services => AddServices(services, mainWindow));
        mainWindow.ExitInteraction.RegisterHandler(ctx =>
        {
            ctx.SetOutput(Unit.Default);
            // Stopped off the page's own thread, which the host's shutdown waits for.
            _ = Task.Run(app.Lifetime.StopApplication);
        });
        return app;
    }

    /// <summary>The program's services, and those its pages inject that AddAppServices leaves out.</summary>
    public static IServiceCollection AddServices(IServiceCollection services, MainWindowViewModel mainWindow)
    {
        services.AddSingleton(mainWindow);
        services.AddAppServices();
        services.AddScoped<GroupServices>();
        services.AddScoped<CommGroupServices>();
        services.AddScoped<PasswordServices>();
        services.AddScoped<SystemLogServices>();
        services.AddScoped<TaskMgtServices>();
        services.AddScoped<TemplateTaskMgtServices>();
        services.AddScoped<ManualValidationService>();
        services.AddSingleton<AvaloniaFileService>();
        services.AddScoped<HotKeys>();
        return services;
    }
}
