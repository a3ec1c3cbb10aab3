// Stand-in for Microsoft.AspNetCore.Components.WebView.WindowsForms (the WinForms BlazorWebView
// control), which no package registry serves. It lets the Windows build compile: the members that
// MainForm and EmbeddedBlazorWebView use, and nothing that shows a page (that needs WebView2 on
// Windows).
using System.ComponentModel;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.FileProviders;

namespace Microsoft.AspNetCore.Components.WebView.WindowsForms;

public sealed record RootComponent(string Selector, Type ComponentType);

public sealed class RootComponentsCollection : List<RootComponent>
{
    public void Add<TComponent>(string selector) where TComponent : IComponent
    {
        Add(new RootComponent(selector, typeof(TComponent)));
    }
}

public class BlazorWebView : Control
{
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public string? HostPage { get; set; }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public IServiceProvider Services { get; set; } = null!;

    public RootComponentsCollection RootComponents { get; } = new();

    public virtual IFileProvider CreateFileProvider(string contentRootDir)
    {
        return new PhysicalFileProvider(contentRootDir);
    }
}

public static class BlazorWebViewServiceCollectionExtensions
{
    /// <summary>The web view's own services.</summary>
    public static IServiceCollection AddWindowsFormsBlazorWebView(this IServiceCollection services)
    {
        return services.AddBlazorWebView();
    }
}
