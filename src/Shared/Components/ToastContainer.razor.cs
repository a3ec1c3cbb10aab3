/*
 * Forwards each toast from NotificationService to the JavaScript function toastInterop.show,
 * passing the title, the message and the type. It renders no markup of its own. It subscribes on
 * initialization and unsubscribes on disposal.
 */
using System;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using IxlaZa.Core.Notifications;

namespace IxlaZa.Shared.Components;

/// <summary>
/// Listens for toast notifications and shows them via the web UI.
/// </summary>
public class ToastContainer : ComponentBase, IDisposable
{
    [Inject] private IJSRuntime JS { get; set; } = null!;
    [Inject] private NotificationService NotificationService { get; set; } = null!;

    protected override void OnInitialized()
    {
        NotificationService.OnToast += OnToastReceived;
    }

    private void OnToastReceived(AppNotification notif)
    {
        // The JavaScript call runs on the dispatcher, and the task is discarded so the event
        // handler returns at once.
        _ = InvokeAsync(async () =>
        {
            // The type goes out as its enum name in lower case.
            var toastType = notif.Type.ToString().ToLower();
            await JS.InvokeVoidAsync("toastInterop.show", notif.Title, notif.Message, toastType);
        });
    }

    public void Dispose()
    {
        NotificationService.OnToast -= OnToastReceived;
    }

    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
    }
}
