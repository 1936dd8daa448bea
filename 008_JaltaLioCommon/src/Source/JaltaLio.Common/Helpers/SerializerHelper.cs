/*
 * Serializes any object to JSON bytes and back using a Newtonsoft JsonSerializer over memory
 * streams.
 */
using System.IO;
using System.Text;
using Newtonsoft.Json;

namespace JaltaLio.Common.Helpers
{
    public static class SerializerHelper
    {
        public static byte[] ToBinary<T>(T obj)
        {
            using var memoryStream = new MemoryStream();
            // UnicodeEncoding is UTF-16 little-endian, and StreamWriter writes its byte order mark
            // at the start of the output.
            Encoding encoding = new UnicodeEncoding();
            // Both writers are disposed before ToArray so buffered text is flushed into the
            // stream. MemoryStream.ToArray still works after the stream is closed.
            using (var writer = new StreamWriter(memoryStream, encoding))
            using (JsonWriter jWriter = new JsonTextWriter(writer))
            {
                var serializer = new JsonSerializer();
                serializer.Serialize(jWriter, obj);
            }

            return memoryStream.ToArray();
        }

        public static T FromBinary<T>(byte[] content)
            where T : class 
        {
            using var memoryStream = new MemoryStream(content);
            // StreamReader detects the byte order mark by default, so UTF-16 bytes produced by
            // ToBinary decode correctly here.
            using var reader = new StreamReader(memoryStream);
            using JsonReader jReader = new JsonTextReader(reader);
            var serializer = new JsonSerializer();
            var response = serializer.Deserialize<T>(jReader);

            return response;
        }
    }
}
