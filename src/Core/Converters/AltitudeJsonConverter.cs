/*
 * Reads altitudes from JSON as a nullable int in feet and writes them back as a plain number or
 * JSON null. It accepts numbers, numeric strings and flight-level strings. Numbers and numeric
 * strings pass through Normalize, while the FL form is multiplied by 100 directly.
 */
using System.Text.Json;
using System.Text.Json.Serialization;

namespace IxlaZa.Core.Converters;

public class AltitudeJsonConverter : JsonConverter<int?>
{
    public override int? Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        if (reader.TokenType is JsonTokenType.Null)
        {
            return null;
        }

        switch (reader.TokenType)
        {
            case JsonTokenType.Number:
                return Normalize(reader.GetInt32());
            case JsonTokenType.String:
            {
                string? stringValue = reader.GetString();
                if (stringValue is null)
                    return null;

                // The prefix match ignores case, so "fl350" and "FL350" both give 35000. Text
                // after FL that fails to parse falls through to the plain-number attempt below,
                // which also fails and returns null.
                if (stringValue.StartsWith("FL", StringComparison.OrdinalIgnoreCase) &&
                    int.TryParse(stringValue.AsSpan(2), out int flValue))
                {
                    return flValue * 100;
                }

                if (int.TryParse(stringValue, out int intValue))
                    return Normalize(intValue);

                return null;
            }
            // Any other token type, such as a boolean, also reads as null.
            default:
                break;
        }
        return null;
    }

    /// <summary>
    /// Writes the stored feet value as a bare number, with no FL prefix and no scaling.
    /// </summary>
    public override void Write(Utf8JsonWriter writer, int? value, JsonSerializerOptions options)
    {
        if (!value.HasValue)
        {
            writer.WriteNullValue();
            return;
        }
        writer.WriteNumberValue(value.Value);
    }

    /// <summary>
    /// Values up to 1000 are treated as hundreds of feet: 350 becomes 35000, while 5000 stays 5000.
    /// </summary>
    private static int Normalize(int value) => value > 1_000 ? value : value * 100;
}
