// Stand-in for JsonFx's JsonWriter and JsonReader (the JsonFx library is not in the project). The JSON
// text itself is written and parsed by System.Text.Json; this layer turns objects into it and back as
// JsonFx does: dictionaries become JSON objects, other sequences arrays, enums their names, other
// objects the members their settings' resolver strategy picks; read back, a JSON object becomes a
// Dictionary<string, object>, an array an object[], a number an int, long or double.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using JsonFx.Serialization;
using JsonFx.Serialization.Resolvers;

namespace JsonFx.Json
{
    public class JsonWriter
    {
        readonly DataWriterSettings settings;

        public JsonWriter(DataWriterSettings settings)
        {
            this.settings = settings ?? new DataWriterSettings();
        }

        public string Write(object data)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                // Output is always compact here, whereas JsonFx's JsonWriter indents its output
                // when its settings turn pretty printing on.
                JsonWriterOptions options = new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping, SkipValidation = true };
                using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, options))
                {
                    WriteValue(writer, data, new List<object>());
                }
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        void WriteValue(Utf8JsonWriter writer, object value, List<object> path)
        {
            if (value == null || value is DBNull) { writer.WriteNullValue(); return; }
            if (value is string) { writer.WriteStringValue((string)value); return; }
            if (value is bool) { writer.WriteBooleanValue((bool)value); return; }
            if (value is char) { writer.WriteStringValue(value.ToString()); return; }
            if (value is Enum) { writer.WriteStringValue(value.ToString()); return; }
            if (value is int || value is long || value is short || value is sbyte) { writer.WriteNumberValue(Convert.ToInt64(value)); return; }
            if (value is uint || value is ulong || value is ushort || value is byte) { writer.WriteNumberValue(Convert.ToUInt64(value)); return; }
            if (value is float) { WriteFloating(writer, (float)value); return; }
            if (value is double) { WriteFloating(writer, (double)value); return; }
            if (value is decimal) { writer.WriteNumberValue((decimal)value); return; }
            if (value is DateTime) { writer.WriteStringValue(((DateTime)value).ToString("o", CultureInfo.InvariantCulture)); return; }
            if (value is Guid) { writer.WriteStringValue(value.ToString()); return; }

            // Objects and sequences: watch for cycles and depth.
            foreach (object outer in path)
            {
                if (ReferenceEquals(outer, value) && settings.GraphCycles != GraphCycles.GraphCycleType.MaxDepth)
                {
                    if (settings.GraphCycles == GraphCycles.GraphCycleType.Ignore) { writer.WriteNullValue(); return; }
                    throw new GraphCycleException("Graph cycle detected: repeated reference to " + value.GetType());
                }
            }
            if (settings.MaxDepth > 0 && path.Count >= settings.MaxDepth)
            {
                throw new GraphCycleException("Maximum depth of " + settings.MaxDepth + " exceeded");
            }
            path.Add(value);
            try
            {
                IDictionary dictionary = value as IDictionary;
                if (dictionary != null)
                {
                    writer.WriteStartObject();
                    foreach (DictionaryEntry entry in dictionary)
                    {
                        writer.WritePropertyName(Convert.ToString(entry.Key, CultureInfo.InvariantCulture));
                        WriteValue(writer, entry.Value, path);
                    }
                    writer.WriteEndObject();
                    return;
                }
                IEnumerable sequence = value as IEnumerable;
                if (sequence != null)
                {
                    writer.WriteStartArray();
                    foreach (object item in sequence) WriteValue(writer, item, path);
                    writer.WriteEndArray();
                    return;
                }
                writer.WriteStartObject();
                foreach (MemberMap map in settings.Resolver.GetMaps(value.GetType()))
                {
                    object memberValue = map.GetValue(value);
                    if (map.IsIgnored != null && map.IsIgnored(value, memberValue)) continue;
                    writer.WritePropertyName(map.Name);
                    WriteValue(writer, memberValue, path);
                }
                writer.WriteEndObject();
            }
            finally
            {
                path.RemoveAt(path.Count - 1);
            }
        }

        static void WriteFloating(Utf8JsonWriter writer, double value)
        {
            // JSON has no NaN or infinities; JsonFx writes them as null.
            if (double.IsNaN(value) || double.IsInfinity(value)) writer.WriteNullValue();
            else writer.WriteNumberValue(value);
        }
    }

    public class JsonReader
    {
        /// <summary>
        /// The settings are ignored in this stub, whereas JsonFx's JsonReader keeps them and uses
        /// them to build typed results.
        /// </summary>
        public JsonReader(DataReaderSettings settings)
        {
        }

        /// <summary>Parses the text; T is the type the result is taken as (Dictionary&lt;string, object&gt; for a JSON object).</summary>
        public T Read<T>(string input)
        {
            object value;
            using (JsonDocument document = JsonDocument.Parse(input, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip }))
            {
                value = ToObject(document.RootElement);
            }
            if (value == null) return default(T);
            // Only a plain cast is tried, so T must match the parsed shape exactly
            // (Dictionary<string, object>, object[], string, int, long, double or bool); JsonFx's
            // Read<T> instead converts the parsed data into T, filling the members of a custom
            // class.
            if (value is T) return (T)value;
            throw new InvalidCastException("The JSON gives " + value.GetType() + ", not " + typeof(T));
        }

        static object ToObject(JsonElement element)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.Object:
                    Dictionary<string, object> map = new Dictionary<string, object>();
                    foreach (JsonProperty property in element.EnumerateObject()) map[property.Name] = ToObject(property.Value);
                    return map;
                case JsonValueKind.Array:
                    List<object> items = new List<object>();
                    foreach (JsonElement item in element.EnumerateArray()) items.Add(ToObject(item));
                    return items.ToArray();
                case JsonValueKind.String:
                    return element.GetString();
                case JsonValueKind.Number:
                    int i;
                    if (element.TryGetInt32(out i)) return i;
                    long l;
                    if (element.TryGetInt64(out l)) return l;
                    return element.GetDouble();
                case JsonValueKind.True:
                    return true;
                case JsonValueKind.False:
                    return false;
                default:
                    return null;
            }
        }
    }
}
