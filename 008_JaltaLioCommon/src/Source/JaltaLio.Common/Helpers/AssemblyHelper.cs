/*
 * Loads a JSON embedded resource from an assembly and deserializes it into the requested model
 * type.
 */
using Newtonsoft.Json;
using System;
using System.IO;
using System.Reflection;

namespace JaltaLio.Common.Helpers
{
    public static class AssemblyHelper
    {
        public static TModel ReadModelFromResourceFile<TModel>(string filePath, Assembly assembly)
        {
            var resourceStream = assembly.GetManifestResourceStream(filePath);
            // An unknown resource name yields a null stream, which is reported as an exception
            // naming the path.
            if (resourceStream == null)
            {
                throw new Exception($"File ({filePath}) is not found.");
            }
            using (var reader = new StreamReader(resourceStream))
            {
                var result = JsonConvert.DeserializeObject<TModel>(reader.ReadToEnd());
                // A null result, such as from a JSON null literal, is rejected rather than
                // returned.
                if (result == null)
                {
                    throw new Exception("Unable to read file.");
                }

                return result;
            }
        }
    }
}
