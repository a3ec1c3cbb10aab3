/*
 * Internal X-Plane data reference that reports whether it is valid and sets float values by index.
 */
namespace IxlaZa.Core.Simulator.Interfaces;

internal interface IXPlaneDataRef
{
    bool IsValid { get; }

    void SetValue(int index, float value);
}
