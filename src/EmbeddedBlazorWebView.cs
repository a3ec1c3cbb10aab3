using Microsoft.AspNetCore.Components.WebView.WindowsForms;
using Microsoft.Extensions.FileProviders;

namespace IxlaZa
{
    internal class EmbeddedBlazorWebView : BlazorWebView
    {
        /// <summary>
        /// Embedded assets win over files with the same path on disk; the disk copy is used only
        /// for paths not embedded in the assembly.
        /// </summary>
        public override IFileProvider CreateFileProvider(string contentRootDir)
        {
            // Embedded static assets (wwwroot inside assembly)
            var embeddedProvider =
                new ManifestEmbeddedFileProvider(
                    typeof(EmbeddedBlazorWebView).Assembly,
                    "wwwroot"
                );

            // External content (wwwroot on disk)
            var diskProvider = base.CreateFileProvider(contentRootDir);

            // Composite: check embedded first, then disk
            return new CompositeFileProvider(
                embeddedProvider,
                diskProvider
            );
        }
    }
}
