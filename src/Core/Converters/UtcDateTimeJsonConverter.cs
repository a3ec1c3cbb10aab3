/*
 * Two System.Text.Json converters read API timestamp strings as UTC DateTime values and write them
 * back with UTC kind. One handles DateTime and the other DateTime?.
 */
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace IxlaZa.Core.Converters;

/// <summary>
/// Parses API timestamps that may omit a timezone suffix, treating naive values as UTC.
/// </summary>
public class UtcDateTimeJsonConverter : JsonConverter<DateTime>
{
    /// <summary>
    /// A JSON null, blank text or unparsable text yields default(DateTime), which is
    /// DateTime.MinValue, instead of throwing. Bad input therefore cannot be told apart from the
    /// minimum date.
    /// </summary>
    public override DateTime Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        var raw = reader.GetString();
        if (string.IsNullOrWhiteSpace(raw))
        {
            return default;
        }

        // AdjustToUniversal converts values that carry an offset, so 12:00 at +02:00 comes back as
        // 10:00 with Kind Utc.
        if (!DateTime.TryParse(raw, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out var parsed))
        {
            return default;
        }

        return parsed;
    }

    public override void Write(Utf8JsonWriter writer, DateTime value, JsonSerializerOptions options)
    {
        // SpecifyKind only relabels the Kind without shifting the clock, so a Local 09:00 value is
        // written as 09:00 UTC.
        writer.WriteStringValue(DateTime.SpecifyKind(value, DateTimeKind.Utc));
    }
}

/// <summary>
/// Nullable variant of <see cref="UtcDateTimeJsonConverter"/>.
/// </summary>
public class UtcNullableDateTimeJsonConverter : JsonConverter<DateTime?>
{
    /// <summary>
    /// A JSON null, blank text or unparsable text all yield null here.
    /// </summary>
    public override DateTime? Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        if (reader.TokenType == JsonTokenType.Null)
        {
            return null;
        }

        var raw = reader.GetString();
        if (string.IsNullOrWhiteSpace(raw))
        {
            return null;
        }

        if (!DateTime.TryParse(raw, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out var parsed))
        {
            return null;
        }

        return parsed;
    }

    public override void Write(Utf8JsonWriter writer, DateTime? value, JsonSerializerOptions options)
    {
        if (value == null)
        {
            writer.WriteNullValue();
            return;
        }

        writer.WriteStringValue(DateTime.SpecifyKind(value.Value, DateTimeKind.Utc));
    }
}
