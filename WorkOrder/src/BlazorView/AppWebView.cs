/*
 * Serves the Blazor web view's static files from resources embedded in the assembly held by
 * EmbededUtil, ignoring the given content root.
 */
using Microsoft.AspNetCore.Components.WebView.WindowsForms;
using Microsoft.Extensions.FileProviders;
using System.ComponentModel.Design;
using WorkOrder.Utils;

namespace WorkOrder.BlazorView;

public class AppWebView : BlazorWebView
{
    public override IFileProvider CreateFileProvider(string contentRootDir)
    {
        return new EmbeddedFileProvider(EmbededUtil.assembly, "Assets.wwwroot");
    }
}
