/*
 * Converts DateTime to and from a JSON string using the single format passed to the constructor.
 * The invariant culture is used, so separators and names don't depend on the machine's locale.
 */
using System;
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace DaktelaApi;

/// <summary>
/// Reads and writes DateTime values in one fixed format (Daktela sends "yyyy-MM-dd HH:mm:ss").
/// </summary>
public class DateTimeFormatConverter : JsonConverter<DateTime>
{
    private readonly string _format;

    public DateTimeFormatConverter(string format)
    {
        _format = format;
    }

    /// <summary>
    /// The text must match the format exactly, or ParseExact throws FormatException.
    /// </summary>
    public override DateTime Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        => DateTime.ParseExact(reader.GetString()!, _format, CultureInfo.InvariantCulture);

    public override void Write(Utf8JsonWriter writer, DateTime value, JsonSerializerOptions options)
        => writer.WriteStringValue(value.ToString(_format, CultureInfo.InvariantCulture));
}
