// Stand-in for Unity's JsonUtility (not Unity): public and [SerializeField] fields, nested serializable classes, lists, arrays, enums as numbers.
using System;
using System.Buffers;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public static class JsonUtility
    {
        public static string ToJson(object obj)
        {
            var buffer = new ArrayBufferWriter<byte>();
            using (var writer = new Utf8JsonWriter(buffer)) Write(writer, obj);
            return Encoding.UTF8.GetString(buffer.WrittenSpan);
        }

        public static T FromJson<T>(string json)
        {
            // A top-level array or list is read here, while Unity's FromJson needs the JSON to
            // represent an object and throws otherwise.
            using (var doc = JsonDocument.Parse(json)) return (T)Read(doc.RootElement, typeof(T));
        }

        // Fields only, base class first; no properties, as in Unity.
        static IEnumerable<FieldInfo> Fields(Type type)
        {
            // This filter checks neither [NonSerialized] on a field nor [Serializable] on its
            // type, and Unity honours both.
            var own = type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                          .Where(f => !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField))));
            return type.BaseType == null ? own : Fields(type.BaseType).Concat(own);
        }

        static void Write(Utf8JsonWriter writer, object value)
        {
            if (value == null) writer.WriteNullValue();
            else if (value is string) writer.WriteStringValue((string)value);
            else if (value is bool) writer.WriteBooleanValue((bool)value);
            else if (value is Enum || value is int || value is long || value is short || value is byte) writer.WriteNumberValue(Convert.ToInt64(value));
            else if (value is float || value is double) writer.WriteNumberValue(Convert.ToDouble(value));
            else if (value is decimal) writer.WriteNumberValue((decimal)value);
            else if (value is IList)
            {
                writer.WriteStartArray();
                foreach (var item in (IList)value) Write(writer, item);
                writer.WriteEndArray();
            }
            else
            {
                writer.WriteStartObject();
                foreach (var field in Fields(value.GetType()))
                {
                    writer.WritePropertyName(field.Name);
                    Write(writer, field.GetValue(value));
                }
                writer.WriteEndObject();
            }
        }

        static object Read(JsonElement element, Type type)
        {
            if (element.ValueKind == JsonValueKind.Null) return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (type == typeof(string)) return element.GetString();
            if (type == typeof(bool)) return element.GetBoolean();
            if (type.IsEnum) return Enum.ToObject(type, element.GetInt64());
            if (type == typeof(float) || type == typeof(double)) return Convert.ChangeType(element.GetDouble(), type);
            if (type.IsPrimitive || type == typeof(decimal)) return Convert.ChangeType(element.GetDecimal(), type, CultureInfo.InvariantCulture);
            if (type.IsArray || typeof(IList).IsAssignableFrom(type))
            {
                var itemType = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                var items = element.EnumerateArray().Select(e => Read(e, itemType)).ToList();
                var list = type.IsArray ? Array.CreateInstance(itemType, items.Count) : (IList)Activator.CreateInstance(type);
                for (int i = 0; i < items.Count; i++)
                    if (type.IsArray) list[i] = items[i]; else list.Add(items[i]);
                return list;
            }
            // Without a parameterless constructor the object is made without calling one.
            var obj = type.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(type) : RuntimeHelpers.GetUninitializedObject(type);
            foreach (var field in Fields(type))
            {
                JsonElement value;
                if (element.TryGetProperty(field.Name, out value)) field.SetValue(obj, Read(value, field.FieldType));
            }
            return obj;
        }
    }
}
