/*
 * Converts [Serializable] objects to Base64 text and back through one shared BinaryFormatter; all
 * of its members are static.
 */
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System;
using UnityEngine;

namespace SomeNamespace
{
    public class Serializer : MonoBehaviour
    {
        public static BinaryFormatter bf = new BinaryFormatter();

        public static string Save(object serializableObject)
        {
            MemoryStream stream = new MemoryStream();
            bf.Serialize(stream, serializableObject);
            string serializedObject = Convert.ToBase64String(stream.ToArray());
            return serializedObject;
        }

        public static T Load<T>(string data)
        {
            // An empty string returns default(T). Any other input must be valid Base64 of an
            // object of type T, or the conversion or the cast throws.
            if (data == string.Empty)
                return default(T);
            MemoryStream stream = new MemoryStream(Convert.FromBase64String(data));
            return (T)bf.Deserialize(stream);
        }
    }
}
