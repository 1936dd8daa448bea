/*
 * Compares two objects by serializing both to JSON with Newtonsoft.Json, after quick checks for
 * the same reference, null and differing runtime types.
 */
using Newtonsoft.Json;

namespace JaltaLio.Mobile.Application.Core.Extensions
{
    public static class ObjectsExtensions
    {
        public static bool JsonCompare(this object obj, object another)
        {
            if (ReferenceEquals(obj, another))
            {
                return true;
            }

            if ((obj == null) || (another == null))
            {
                return false;
            }

            //Compare two object's class, return false if they are different
            if (obj.GetType() != another.GetType())
            {
                return false;
            }

            // The objects count as equal only when both JSON strings match exactly, so members the
            // serializer skips are not compared.
            var objJson = JsonConvert.SerializeObject(obj);
            var anotherJson = JsonConvert.SerializeObject(another);

            return objJson == anotherJson;
        }
    }
}
