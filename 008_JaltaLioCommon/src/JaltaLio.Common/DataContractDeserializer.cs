/*
 * Turns a JSON string into a T with DataContractJsonSerializer, passing the optional settings
 * through; the string goes in as UTF-16 little-endian bytes.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Json;
using System.Text;

namespace JaltaLio.Common
{
    public static class DataContractDeserializer
    {
        public static T Deserialize<T>(string json, DataContractJsonSerializerSettings settings = null)
        {
            // T needs a public parameterless constructor, because this instance only supplies the
            // runtime type given to the serializer.
            var obj = Activator.CreateInstance<T>();
            using (var memoryStream = new MemoryStream(Encoding.Unicode.GetBytes(json)))
            {
                try
                {
                    var dataContractJsonSerializer = new DataContractJsonSerializer(obj.GetType(), settings);
                    return (T)dataContractJsonSerializer.ReadObject(memoryStream);
                }
                catch (Exception e)
                {
                    throw e;
                }
            }
        }
    }
}
