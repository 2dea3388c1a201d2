using Newtonsoft.Json;

namespace LANBERO.Shared.Converters
{
    /// <summary>
    /// Features travel as one comma-separated string, e.g. "quiz,chat", and are read as a string array.
    /// </summary>
    public class FeaturesConverter : JsonConverter<string[]>
    {
        public override string[]? ReadJson(JsonReader reader, Type objectType, string[]? existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
            {
                return null;
            }

            return ((string)reader.Value!).Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
        }

        public override void WriteJson(JsonWriter writer, string[]? value, JsonSerializer serializer)
        {
            writer.WriteValue(value is null ? null : string.Join(",", value));
        }
    }
}
