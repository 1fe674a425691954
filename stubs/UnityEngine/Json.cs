// Stand-in for UnityEngine.JsonUtility: Unity's rules for what is written (public fields and
// [SerializeField] fields of [Serializable] classes and structs; arrays and lists of those; enums as
// numbers; no properties, no dictionaries), on System.Text.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine
{
    public static class JsonUtility
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        public static string ToJson(object obj) { return ToJson(obj, false); }
        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            return Write(obj, 0).ToJsonString(new JsonSerializerOptions { WriteIndented = prettyPrint });
        }

        public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }
        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            // No type check is made here, so a type derived from UnityEngine.Object is created
            // like any other class. Unity's FromJson throws an ArgumentException for such types,
            // which need FromJsonOverwrite instead.
            object target = Activator.CreateInstance(type, true);
            return Read(JsonNode.Parse(json) as JsonObject, target);
        }
        public static void FromJsonOverwrite(string json, object objectToOverwrite) { Read(JsonNode.Parse(json) as JsonObject, objectToOverwrite); }

        static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Fields | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsLiteral && !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && Serializable(f.FieldType))
                        yield return f;
        }

        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType()) && !t.GetElementType().IsArray;
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            if (typeof(Object).IsAssignableFrom(t)) return false;
            if (t.Namespace == "UnityEngine" && t.IsValueType) return true;
            return t.IsDefined(typeof(SerializableAttribute), false) && !typeof(IEnumerable).IsAssignableFrom(t);
        }

        static JsonNode Write(object value, int depth)
        {
            if (value == null) return null;
            Type t = value.GetType();
            if (value is string s) return JsonValue.Create(s);
            if (value is bool b) return JsonValue.Create(b);
            if (t.IsEnum) return JsonValue.Create(System.Convert.ToInt64(value));
            if (value is float f) return JsonValue.Create(f);
            if (value is double d) return JsonValue.Create(d);
            if (t.IsPrimitive) return JsonNode.Parse(System.Convert.ToString(value, CultureInfo.InvariantCulture));
            if (value is IList list)
            {
                JsonArray a = new JsonArray();
                foreach (object item in list) a.Add(Write(item, depth + 1) ?? WriteDefault(ElementType(t), depth + 1));
                return a;
            }
            JsonObject o = new JsonObject();
            if (depth > 10) return o;
            foreach (FieldInfo field in SerializedFields(t))
            {
                object v = field.GetValue(value);
                o[field.Name] = v == null ? WriteDefault(field.FieldType, depth + 1) : Write(v, depth + 1);
            }
            return o;
        }

        static JsonNode WriteDefault(Type t, int depth)
        {
            if (t == typeof(string)) return JsonValue.Create("");
            if (t.IsArray || typeof(IList).IsAssignableFrom(t)) return new JsonArray();
            if (depth > 10 || t.GetConstructor(Type.EmptyTypes) == null) return new JsonObject();
            return Write(Activator.CreateInstance(t), depth);
        }

        static Type ElementType(Type t) { return t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0]; }

        static object Read(JsonObject o, object target)
        {
            if (o == null) return target;
            foreach (FieldInfo f in SerializedFields(target.GetType()))
            {
                JsonNode n;
                if (o.TryGetPropertyValue(f.Name, out n)) f.SetValue(target, Convert(n, f.FieldType, f.GetValue(target)));
            }
            return target;
        }

        static object Convert(JsonNode n, Type t, object existing)
        {
            if (n == null) return t.IsValueType ? Activator.CreateInstance(t) : null;
            if (t == typeof(string)) return n.GetValueKind() == JsonValueKind.String ? n.GetValue<string>() : n.ToJsonString();
            if (t == typeof(bool)) return n.GetValueKind() == JsonValueKind.True || (n.GetValueKind() == JsonValueKind.Number && n.GetValue<double>() != 0);
            if (t.IsEnum) return Enum.ToObject(t, (long)n.GetValue<double>());
            if (t.IsPrimitive) return System.Convert.ChangeType(n.GetValueKind() == JsonValueKind.Number ? (object)n.GetValue<double>() : n.ToString(), t, CultureInfo.InvariantCulture);
            if (t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)))
            {
                JsonArray a = n as JsonArray ?? new JsonArray();
                Type e = ElementType(t);
                IList items = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(e));
                foreach (JsonNode item in a) items.Add(Convert(item, e, null));
                if (!t.IsArray) return items;
                Array result = Array.CreateInstance(e, items.Count);
                items.CopyTo(result, 0);
                return result;
            }
            object target = existing ?? Activator.CreateInstance(t, true);
            return Read(n as JsonObject, target);
        }
    }
}
