/*
 * Returns default(T): null for reference types, zero values for structs.
 */
namespace JaltaLio.Common.Helpers
{
    public static class TypeHelper
    {
        public static T Default<T>() => default;
    }
}
