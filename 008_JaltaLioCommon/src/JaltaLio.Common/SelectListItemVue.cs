/*
 * Pairs a display label string with a value of any type T.
 */
namespace JaltaLio.Common
{
    public class SelectListItemVue<T>
    {
        public string label { get; set; }
        public T value { get; set; }
    }
}
