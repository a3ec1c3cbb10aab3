/*
 * Lists addons and resolves a nullable flaps position to an addon-specific flaps name, which may
 * be null.
 */
using System.Collections.Generic;
using IxlaZa.Core.Models;

namespace IxlaZa.Core.Services;

public interface IAddonService
{
    List<Addon> GetAddons();
    string? GetFlapsName(int? flapsPosition, Addon addon);
}
