namespace IxlaZa.Core.Helpers;

/// <summary>
/// Formats aircraft weights stored in kilograms as pounds when a VA's imperial toggle is on.
/// </summary>
public static class WeightFormatter
{
    /// <summary>
    /// Exact international avoirdupois definition of the pound.
    /// </summary>
    private const double KgPerLb = 0.45359237;

    /// <summary>Format a weight stored in kg in the requested unit, e.g. "7,350 kg" or "16,202 lbs".</summary>
    public static string Format(int kg, bool imperial)
        => imperial ? $"{ToLbs(kg):N0} lbs" : $"{kg:N0} kg";

    /// <summary>
    /// Whole-number pounds for a kilogram weight, for where the number must stay unit-agnostic (e.g.
    /// numeric input fields the display-units service then labels kg/lbs).
    /// </summary>
    public static int ToLbs(int kg) => (int)Math.Round(kg / KgPerLb);
}
