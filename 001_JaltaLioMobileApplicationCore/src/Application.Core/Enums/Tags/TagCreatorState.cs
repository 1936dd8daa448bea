/*
 * Three states, numbered zero to two; Created is the default value.
 */
namespace JaltaLio.Mobile.Application.Core.Enums.Tags
{
    public enum TagCreatorState
    {
        Created,
        Selected,
        Saved
    }
}
