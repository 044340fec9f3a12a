// Stands in for UnityEngine.JsonUtility: public and [SerializeField] fields only, nested [Serializable] classes, lists, arrays, enums as numbers.
using System;
using System.Collections;
using System.IO;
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
            if (obj is null) return "";
            var ms = new MemoryStream();
            using (var w = new Utf8JsonWriter(ms, new JsonWriterOptions { Indented = prettyPrint, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
                WriteObject(w, obj, 0);
            return Encoding.UTF8.GetString(ms.ToArray());
        }

        /// <summary>Fills a new instance: field initializers stay for keys the JSON lacks.</summary>
        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            using var doc = JsonDocument.Parse(json);
            if (doc.RootElement.ValueKind != JsonValueKind.Object) throw new ArgumentException("JSON parse error: Invalid value.");
            // Nothing in this method rejects an abstract type or a UnityEngine.Object subclass,
            // whereas Unity's FromJson throws ArgumentException for such types before reading the
            // JSON.
            var o = Ser.New(type);
            Fill(o, doc.RootElement);
            return o;
        }

        static void WriteObject(Utf8JsonWriter w, object o, int depth)
        {
            w.WriteStartObject();
            foreach (var f in Ser.Fields(o.GetType()))
            {
                w.WritePropertyName(f.Name);
                WriteValue(w, f.GetValue(o), f.FieldType, depth);
            }
            w.WriteEndObject();
        }

        static void WriteValue(Utf8JsonWriter w, object v, Type t, int depth)
        {
            if (t == typeof(string)) w.WriteStringValue((string)v ?? "");
            else if (t == typeof(bool)) w.WriteBooleanValue((bool)v);
            else if (t.IsEnum || t == typeof(char)) w.WriteNumberValue(Convert.ToInt64(v));
            else if (t == typeof(float)) w.WriteNumberValue((float)v);
            else if (t == typeof(double)) w.WriteNumberValue((double)v);
            else if (t == typeof(ulong)) w.WriteNumberValue((ulong)v);
            else if (t.IsPrimitive) w.WriteNumberValue(Convert.ToInt64(v));
            else if (typeof(Object).IsAssignableFrom(t))
            {
                w.WriteStartObject();
                w.WriteNumber("instanceID", v is Object o && o ? o.GetInstanceID() : 0);
                w.WriteEndObject();
            }
            else if (t.IsArray || Ser.IsList(t))
            {
                var et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                w.WriteStartArray();
                if (v is IList l) foreach (var x in l) WriteValue(w, x, et, depth);
                w.WriteEndArray();
            }
            else if (depth > 7) { w.WriteStartObject(); w.WriteEndObject(); }
            else WriteObject(w, v ?? Ser.New(t), depth + 1);
        }

        static void Fill(object o, JsonElement e)
        {
            foreach (var f in Ser.Fields(o.GetType()))
                if (e.TryGetProperty(f.Name, out var p)) f.SetValue(o, Read(p, f.FieldType, f.GetValue(o)));
        }

        static object Read(JsonElement p, Type t, object existing)
        {
            var k = p.ValueKind;
            if (t == typeof(string)) return k == JsonValueKind.String ? p.GetString() : k == JsonValueKind.Null ? null : p.GetRawText();
            if (t == typeof(bool)) return k == JsonValueKind.True || k == JsonValueKind.Number && p.GetDouble() != 0;
            if (t.IsEnum)
                return k == JsonValueKind.Number ? Enum.ToObject(t, p.GetInt64())
                    : k == JsonValueKind.String ? Enum.Parse(t, p.GetString(), true) : existing ?? Activator.CreateInstance(t);
            if (t.IsPrimitive)
            {
                if (k != JsonValueKind.Number) return existing ?? Activator.CreateInstance(t);
                if (t == typeof(float)) return (float)p.GetDouble();
                if (t == typeof(double)) return p.GetDouble();
                return Convert.ChangeType(p.TryGetInt64(out var l) ? l : (long)Math.Truncate(p.GetDouble()), t);
            }
            if (typeof(Object).IsAssignableFrom(t)) return existing;
            if (t.IsArray || Ser.IsList(t))
            {
                var et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                int n = k == JsonValueKind.Array ? p.GetArrayLength() : 0;
                var list = t.IsArray ? (IList)Array.CreateInstance(et, n) : (IList)Activator.CreateInstance(t);
                int i = 0;
                if (n > 0)
                    foreach (var x in p.EnumerateArray())
                    {
                        var v = Read(x, et, null);
                        if (t.IsArray) list[i++] = v; else list.Add(v);
                    }
                return list;
            }
            if (k == JsonValueKind.Null && t.IsValueType) return existing ?? Activator.CreateInstance(t);
            var inst = Ser.New(t);
            if (k == JsonValueKind.Object) Fill(inst, p);
            return inst;
        }
    }
}
