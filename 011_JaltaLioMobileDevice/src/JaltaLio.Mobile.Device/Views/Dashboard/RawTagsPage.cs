/*
 * Declares a page type that adds nothing to BasePage.
 */
using JaltaLio.Mobile.Device.Views.Bases;

namespace JaltaLio.Mobile.Views.Dashboard
{
    public class RawTagsPage : BasePage
    {
    }
}
