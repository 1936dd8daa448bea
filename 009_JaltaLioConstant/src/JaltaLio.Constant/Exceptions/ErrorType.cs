/*
 * Error categories: NotFound is 0, the default, and BadData is 1.
 */
namespace JaltaLio.Constant.Exceptions
{
    public enum ErrorType
    {
        NotFound,
        BadData
    }
}
