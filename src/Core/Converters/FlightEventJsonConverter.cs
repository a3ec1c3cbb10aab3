/*
 * Writes any FlightEvent as an object holding its concrete class name under "type" and its own
 * fields under "data". It reads such objects back by looking that name up in a reflection-built
 * table and deserializing "data" as the class it finds.
 */
using System.Text.Json;
using System.Text.Json.Serialization;
using IxlaZa.Core.Models.FlightEvents;

namespace IxlaZa.Core.Converters;

public class FlightEventJsonConverter : JsonConverter<FlightEvent>
{
    /// <summary>
    /// Built once from every concrete FlightEvent subclass in the model assembly and keyed by
    /// simple class name, so two subclasses sharing a name would make ToDictionary throw.
    /// </summary>
    private static readonly Dictionary<string, Type> EventTypes = typeof(FlightEvent).Assembly
        .GetTypes()
        .Where(t => !t.IsAbstract && typeof(FlightEvent).IsAssignableFrom(t))
        .ToDictionary(t => t.Name, t => t);

    public override bool CanConvert(Type typeToConvert) => typeToConvert == typeof(FlightEvent);

    public override FlightEvent Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        using var doc = JsonDocument.ParseValue(ref reader);
        var root = doc.RootElement;
        var typeName = root.GetProperty("type").GetString();
        if (typeName == null || !EventTypes.TryGetValue(typeName, out var eventType))
        {
            throw new JsonException($"Unknown flight event type '{typeName}'");
        }

        return (FlightEvent)JsonSerializer.Deserialize(root.GetProperty("data"), eventType, options)!;
    }

    public override void Write(Utf8JsonWriter writer, FlightEvent value, JsonSerializerOptions options)
    {
        writer.WriteStartObject();
        writer.WriteString("type", value.GetType().Name);
        writer.WritePropertyName("data");
        // Passing the runtime type instead of FlightEvent keeps CanConvert from matching, so this
        // converter is not re-entered for the inner payload.
        JsonSerializer.Serialize(writer, value, value.GetType(), options);
        writer.WriteEndObject();
    }
}
