/*
 * An empty component class with no parameters, state or rendering logic.
 */
using Microsoft.AspNetCore.Components;

namespace IxlaZa.Features.Dashboard.Components;

public class Card : ComponentBase
{
}
