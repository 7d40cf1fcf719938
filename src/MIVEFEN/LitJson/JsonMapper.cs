using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace MIVEFEN.LitJson
{
    /// <summary>
    /// Marks a non-public field that JsonMapper writes and reads along with the public fields.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class JsonIncludeAttribute : Attribute
    {
    }

    /// <summary>
    /// LitJson's mapper, extended to fields marked [JsonInclude]. The object's own fields are
    /// walked here; their values are handed to the LitJson package.
    /// </summary>
    public static class JsonMapper
    {
        public static string ToJson(object obj)
        {
            var writer = new global::LitJson.JsonWriter();
            writer.WriteObjectStart();
            foreach (FieldInfo field in Fields(obj.GetType()))
            {
                writer.WritePropertyName(field.Name);
                global::LitJson.JsonMapper.ToJson(field.GetValue(obj), writer);
            }
            writer.WriteObjectEnd();
            return writer.ToString();
        }

        /// <summary>
        /// The parameterless constructor runs first; fields present in the JSON then overwrite
        /// its values. Each value is read by the package as the field's type.
        /// </summary>
        public static T ToObject<T>(string json)
        {
            T obj = Activator.CreateInstance<T>();
            var fields = new Dictionary<string, FieldInfo>();
            foreach (FieldInfo field in Fields(typeof(T))) fields[field.Name] = field;

            var reader = new global::LitJson.JsonReader(json);
            reader.Read();
            while (reader.Read() && reader.Token == global::LitJson.JsonToken.PropertyName)
            {
                FieldInfo field;
                if (fields.TryGetValue((string)reader.Value, out field))
                {
                    field.SetValue(obj, ReadValue.MakeGenericMethod(field.FieldType).Invoke(null, new object[] { reader }));
                }
                else
                {
                    global::LitJson.JsonMapper.ToObject(reader);
                }
            }
            return obj;
        }

        /// <summary>The package's ToObject&lt;T&gt;(JsonReader), which reads the next value.</summary>
        static readonly MethodInfo ReadValue = typeof(global::LitJson.JsonMapper).GetMethods()
            .First(m => m.Name == "ToObject" && m.IsGenericMethodDefinition && m.GetParameters()[0].ParameterType == typeof(global::LitJson.JsonReader));

        static IEnumerable<FieldInfo> Fields(Type type)
        {
            foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (field.IsPublic || field.IsDefined(typeof(JsonIncludeAttribute), false))
                {
                    yield return field;
                }
            }
        }
    }
}
