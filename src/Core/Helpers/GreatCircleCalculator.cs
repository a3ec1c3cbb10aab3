namespace IxlaZa.Core.Helpers;

/// <summary>
/// Helper class for great circle calculations between two points on Earth
/// </summary>
public static class GreatCircleCalculator
{
    /// <summary>
    /// Calculate distance between two points using the haversine formula
    /// </summary>
    /// <param name="lat1">Latitude of first point in degrees</param>
    /// <param name="lon1">Longitude of first point in degrees</param>
    /// <param name="lat2">Latitude of second point in degrees</param>
    /// <param name="lon2">Longitude of second point in degrees</param>
    /// <returns>Distance in nautical miles</returns>
    public static double GetDistance(
        double lat1, double lon1, double lat2, double lon2)
    {
        // Deltas are taken in degrees before conversion; the latitudes themselves are converted
        // afterwards because the cosine terms need radians.
        double dLat = DegreesToRadians(lat2 - lat1);
        double dLon = DegreesToRadians(lon2 - lon1);

        lat1 = DegreesToRadians(lat1);
        lat2 = DegreesToRadians(lat2);

        double a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2) +
                   Math.Sin(dLon / 2) * Math.Sin(dLon / 2) * Math.Cos(lat1) * Math.Cos(lat2);
        // Asin of the square root gives the central angle in radians; a rounding error pushing a
        // just above 1 would make this NaN.
        double c = 2 * Math.Asin(Math.Sqrt(a));
        // Earth's mean radius in km times the angle gives km, then 0.539956803 converts to nautical
        // miles; e.g. c = 0.01 gives about 63.71 km, about 34.4 nm.
        return 6371.0088 * c * 0.539956803;
    }

    /// <summary>
    /// Calculate the smallest difference between two headings in degrees (0-180).
    /// </summary>
    public static double SmallestHeadingDifference(double heading1, double heading2)
    {
        // Normalize both headings to the range 0-360.
        heading1 = (heading1 % 360 + 360) % 360;
        // The double modulo maps negatives too, e.g. -90 becomes 270 and 370 becomes 10.
        heading2 = (heading2 % 360 + 360) % 360;

        // Compute the raw difference.
        double diff = Math.Abs(heading1 - heading2);

        // If the difference is more than 180°, the shortest is the complement.
        if (diff > 180)
            diff = 360 - diff;

        // Always within 0-180, e.g. 350 and 10 give 20, not 340.
        return diff;
    }

    /// <summary>
    /// Calculate the initial bearing from one point to another
    /// </summary>
    /// <param name="lat1">Latitude of start point in degrees</param>
    /// <param name="lon1">Longitude of start point in degrees</param>
    /// <param name="lat2">Latitude of end point in degrees</param>
    /// <param name="lon2">Longitude of end point in degrees</param>
    /// <returns>Bearing in degrees (0-360)</returns>
    public static double CalculateInitialBearing(
        double lat1, double lon1, double lat2, double lon2)
    {
        double lat1Rad = DegreesToRadians(lat1);
        double lat2Rad = DegreesToRadians(lat2);
        double dLon = DegreesToRadians(lon2 - lon1);

        double y = Math.Sin(dLon) * Math.Cos(lat2Rad);
        double x = Math.Cos(lat1Rad) * Math.Sin(lat2Rad) - Math.Sin(lat1Rad) * Math.Cos(lat2Rad) * Math.Cos(dLon);

        // Atan2 returns -π to π, so the raw bearing is -180 to 180 degrees.
        double initialBearing = Math.Atan2(y, x);

        // Adding 360 before the modulo maps negative bearings into 0-360, e.g. -90 becomes 270.
        return (RadiansToDegrees(initialBearing) + 360) % 360;
    }

    private static double DegreesToRadians(double degrees) =>
        degrees * Math.PI / 180.0;

    private static double RadiansToDegrees(double radians) =>
        radians * 180.0 / Math.PI;
}
