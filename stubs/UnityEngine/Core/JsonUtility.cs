// Stand-in for UnityEngine's JsonUtility (the engine is not here): System.Text.Json over the fields
// Unity serializes (public or [SerializeField], not static/readonly/[NonSerialized]); no properties.
using System;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
    public static class JsonUtility
    {
        static readonly JsonSerializerOptions plain = Options(false), pretty = Options(true);

        static JsonSerializerOptions Options(bool indent) => new JsonSerializerOptions
        {
            WriteIndented = indent,
            IndentSize = 4,
            NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals,
            TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { Fields } },
        };

        static void Fields(JsonTypeInfo ti)
        {
            // Dictionaries and other non-object kinds keep System.Text.Json's default handling, so
            // a Dictionary field is written and read here, though Unity's serializer leaves
            // dictionaries out.
            if (ti.Kind != JsonTypeInfoKind.Object) return;
            ti.Properties.Clear();
            foreach (var f in Object.SerializedFields(ti.Type))
            {
                if (typeof(Object).IsAssignableFrom(f.FieldType) || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                var p = ti.CreateJsonPropertyInfo(f.FieldType, f.Name);
                p.Get = f.GetValue;
                p.Set = f.SetValue;
                ti.Properties.Add(p);
            }
        }

        public static string ToJson(object obj) => ToJson(obj, false);
        public static string ToJson(object obj, bool prettyPrint) =>
            obj == null ? "" : JsonSerializer.Serialize(obj, obj.GetType(), prettyPrint ? pretty : plain);
        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
        public static object FromJson(string json, Type type) =>
            string.IsNullOrEmpty(json) ? null : JsonSerializer.Deserialize(json, type, plain);
    }
}
