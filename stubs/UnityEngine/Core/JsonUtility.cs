// Stand-in for Unity's JsonUtility (UnityEngine.JSONSerializeModule): Unity's field rules over System.Text.Json.
using System;
using System.Buffers;
using System.Collections;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
    public static class JsonUtility
    {
        public static string ToJson(object obj) => ToJson(obj, false);

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            var buffer = new ArrayBufferWriter<byte>();
            var options = new JsonWriterOptions { Indented = prettyPrint, IndentSize = 4, NewLine = "\n", Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping, SkipValidation = true };
            using (var w = new Utf8JsonWriter(buffer, options)) WriteObject(w, obj, 0);
            return Encoding.UTF8.GetString(buffer.WrittenSpan);
        }

        public static T FromJson<T>(string json)
        {
            if (string.IsNullOrWhiteSpace(json)) return default;
            if (typeof(Object).IsAssignableFrom(typeof(T))) throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + typeof(T).Name + ".'");
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(json, new JsonDocumentOptions { AllowTrailingCommas = true }))
                {
                    return (T)ReadObject(doc.RootElement, Serial.New(typeof(T)));
                }
            }
            catch (JsonException e)
            {
                throw new ArgumentException("JSON parse error: " + e.Message);
            }
        }

        private static void WriteObject(Utf8JsonWriter w, object obj, int depth)
        {
            (obj as ISerializationCallbackReceiver)?.OnBeforeSerialize();
            w.WriteStartObject();
            foreach (FieldInfo f in Serial.Fields(obj.GetType()))
            {
                w.WritePropertyName(f.Name);
                WriteValue(w, f.GetValue(obj), f.FieldType, depth);
            }
            w.WriteEndObject();
        }

        private static void WriteValue(Utf8JsonWriter w, object v, Type t, int depth)
        {
            if (t == typeof(string)) w.WriteStringValue((string)v ?? "");
            else if (t == typeof(bool)) w.WriteBooleanValue((bool)v);
            else if (t == typeof(float) || t == typeof(double)) w.WriteRawValue(Number(Convert.ToDouble(v), t == typeof(float) ? ((float)v).ToString("R", CultureInfo.InvariantCulture) : ((double)v).ToString("R", CultureInfo.InvariantCulture)), true);
            else if (t.IsEnum) w.WriteNumberValue(Convert.ToInt64(v));
            else if (t.IsPrimitive) w.WriteRawValue(Convert.ToString(t == typeof(char) ? (int)(char)v : v, CultureInfo.InvariantCulture), true);
            else if (typeof(Object).IsAssignableFrom(t))
            {
                w.WriteStartObject();
                w.WriteNumber("instanceID", v is Object o && o ? o.id : 0);
                w.WriteEndObject();
            }
            else if (Serial.ElementType(t) is Type e)
            {
                w.WriteStartArray();
                if (v is IList list)
                {
                    foreach (object x in list) WriteValue(w, x, e, depth);
                }
                w.WriteEndArray();
            }
            else if (depth < 10) WriteObject(w, v ?? Serial.New(t), depth + 1);
            else w.WriteRawValue("{}", true);
        }

        private static string Number(double d, string text)
        {
            if (double.IsNaN(d) || double.IsInfinity(d)) return d > 0 ? "Infinity" : d < 0 ? "-Infinity" : "NaN";
            return text.Contains('.') || text.Contains('E') ? text : text + ".0";
        }

        private static object ReadObject(JsonElement e, object target)
        {
            if (e.ValueKind != JsonValueKind.Object) return target;
            foreach (FieldInfo f in Serial.Fields(target.GetType()))
            {
                if (e.TryGetProperty(f.Name, out JsonElement v)) f.SetValue(target, ReadValue(v, f.FieldType, f.GetValue(target)));
            }
            (target as ISerializationCallbackReceiver)?.OnAfterDeserialize();
            return target;
        }

        private static object ReadValue(JsonElement v, Type t, object current)
        {
            switch (v.ValueKind)
            {
                case JsonValueKind.String when t == typeof(string):
                    return v.GetString();
                case JsonValueKind.True:
                case JsonValueKind.False:
                    return t == typeof(bool) ? v.GetBoolean() : current;
                case JsonValueKind.Number when t.IsEnum:
                    return Enum.ToObject(t, v.GetInt64());
                case JsonValueKind.Number when t == typeof(float) || t == typeof(double):
                    return Convert.ChangeType(v.GetDouble(), t);
                case JsonValueKind.Number when t.IsPrimitive:
                    return Convert.ChangeType(t == typeof(char) ? (object)v.GetInt32() : v.GetDecimal(), t);
                case JsonValueKind.Array when Serial.ElementType(t) is Type e:
                    Array items = Array.CreateInstance(e, v.GetArrayLength());
                    int i = 0;
                    foreach (JsonElement x in v.EnumerateArray()) items.SetValue(ReadValue(x, e, Serial.Default(e, 0)), i++);
                    if (t.IsArray) return items;
                    var list = (IList)Activator.CreateInstance(t);
                    foreach (object x in items) list.Add(x);
                    return list;
                case JsonValueKind.Object when typeof(Object).IsAssignableFrom(t):
                    return v.TryGetProperty("instanceID", out JsonElement id) ? Find(id.GetInt32()) : null;
                case JsonValueKind.Object when Serial.IsData(t):
                    return ReadObject(v, current ?? Serial.New(t));
            }
            return current;
        }

        private static Object Find(int id)
        {
            foreach (GameObject g in EngineLoop.objects)
            {
                if (g.id == id) return g;
                foreach (Component c in g.components)
                {
                    if (c.id == id) return c;
                }
            }
            return null;
        }
    }
}
