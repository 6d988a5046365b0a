// Stands in for the WinForms BlazorWebView control (Windows only): instead of a browser control in a
// window, it serves HostPage and the files of CreateFileProvider over HTTP on one address, and runs
// RootComponents with ASP.NET Core server-side Blazor; a browser on the same machine shows them. The host
// page adds each root component by its selector: Blazor.rootComponents.add(element, selector, {}).
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.FileProviders;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace Microsoft.AspNetCore.Components.WebView.WindowsForms
{
    public class RootComponent
    {
        public RootComponent(string selector, Type componentType) { Selector = selector; ComponentType = componentType; }
        public string Selector { get; }
        public Type ComponentType { get; }
    }

    public class RootComponentsCollection : List<RootComponent>
    {
        public void Add<TComponent>(string selector) where TComponent : IComponent => Add(new RootComponent(selector, typeof(TComponent)));
    }

    public class BlazorWebView
    {
        /// <summary>Path of the host page within the files of CreateFileProvider, e.g. wwwroot/index.html.</summary>
        public string HostPage { get; set; }
        public RootComponentsCollection RootComponents { get; } = new();

        /// <summary>The files the page loads; contentRootDir is the folder of HostPage.</summary>
        public virtual IFileProvider CreateFileProvider(string contentRootDir) => new PhysicalFileProvider(contentRootDir);

        /// <summary>Builds the web application that serves this view at url (e.g. http://127.0.0.1:5090),
        /// with the services that configureServices adds.</summary>
        public WebApplication Build(string url, Action<IServiceCollection> configureServices)
        {
            var builder = WebApplication.CreateBuilder(new WebApplicationOptions { ContentRootPath = AppContext.BaseDirectory });
            builder.WebHost.UseUrls(url);
            builder.WebHost.UseStaticWebAssets();
            // Closing the window ends the control at once: a browser still connected is not waited for.
            builder.WebHost.UseShutdownTimeout(TimeSpan.FromSeconds(1));
            builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
            builder.Services.AddServerSideBlazor(o =>
            {
                foreach (var root in RootComponents)
                    o.RootComponents.RegisterForJavaScript(root.ComponentType, root.Selector);
            });
            configureServices?.Invoke(builder.Services);
            var app = builder.Build();

            var hostDir = Path.GetDirectoryName(HostPage ?? "wwwroot/index.html");
            var files = CreateFileProvider(Path.Combine(AppContext.BaseDirectory, hostDir));
            var page = Path.GetFileName(HostPage ?? "index.html");
            app.UseStaticFiles(new StaticFileOptions { FileProvider = files });
            // The framework's own script (_framework/blazor.server.js), which the WebView control serves itself.
            app.MapStaticAssets();
            app.MapBlazorHub();
            // Any other path is a page of the app's router: answer with the host page.
            app.MapFallback(async context =>
            {
                context.Response.ContentType = "text/html; charset=utf-8";
                using var stream = files.GetFileInfo(page).CreateReadStream();
                await stream.CopyToAsync(context.Response.Body);
            });
            return app;
        }
    }
}
