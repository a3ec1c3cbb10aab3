/*
 * Renders a bound select of dispatch networks and converts between dropdown values, API wire
 * strings and the server's network enum. The options come from the static Options list. A change
 * raises ValueChanged so a parent can use two-way binding. The conversions lose detail: networks
 * other than VATSIM and IVAO go out as "online", and any enum value other than Vatsim or Ivao
 * comes back as "offline".
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using IxlaZa.Core.Models.Enums;

namespace IxlaZa.Shared.Components;

public class NetworkPicker : ComponentBase
{
    // Local value / display label per option.
    public static readonly List<(string Value, string Label)> Options = new()
    {
        ("offline",      "Offline"),
        ("vatsim",       "VATSIM"),
        ("ivao",         "IVAO"),
        ("poscon",       "POSCON"),
        ("pilotedge",    "PilotEdge"),
        ("fscloud",      "FSCloud"),
        ("sayintentions","SayIntentions"),
        ("other",        "Other"),
    };

    /// <summary>
    /// The default "offline" matches the first entry in Options.
    /// </summary>
    [Parameter] public string Value { get; set; } = "offline";
    [Parameter] public EventCallback<string> ValueChanged { get; set; }
    [Parameter] public bool Disabled { get; set; }
    [Parameter] public string CssClass { get; set; } = "briefing-input";

    /// <summary>
    /// A null change value falls back to "offline" instead of passing null to the parent.
    /// </summary>
    private Task OnChanged(ChangeEventArgs e) =>
        ValueChanged.InvokeAsync(e.Value?.ToString() ?? "offline");

    /// <summary>Local dropdown value → API wire value.</summary>
    public static string ToWireValue(string localValue)
    {
        // Any network other than VATSIM and IVAO is reported as "online".
        return localValue.ToLowerInvariant() switch
        {
            "offline" => "offline",
            "vatsim" => "VATSIM",
            "ivao" => "IVAO",
            _ => "online"
        };
    }

    /// <summary>Server DispatchNetwork → local dropdown value.</summary>
    public static string ToLocalValue(DispatchNetwork network) => network switch
    {
        DispatchNetwork.Vatsim => "vatsim",
        DispatchNetwork.Ivao => "ivao",
        _ => "offline"
    };

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "select");
        __builder.AddAttribute(1, "class", CssClass);
        // Binding value on the select picks the matching option. If Value matches no option value,
        // no option matches it.
        __builder.AddAttribute(2, "value", Value);
        __builder.AddAttribute(3, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, OnChanged));
        __builder.AddAttribute(4, "disabled", Disabled);
        // Sequence numbers 5 to 7 repeat on each pass, which the render tree accepts for elements
        // built in a loop.
        foreach (var option in Options)
        {
            __builder.OpenElement(5, "option");
            __builder.AddAttribute(6, "value", option.Value);
            __builder.AddContent(7, option.Label);
            __builder.CloseElement();
        }
        __builder.CloseElement();
    }
}
