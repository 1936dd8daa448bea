/*
 * Declares a page that inherits its behaviour from AddUploadDetailsPage and adds nothing of its
 * own.
 */
using JaltaLio.Mobile.Device.Views.Bases;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JaltaLio.Mobile.Device.Views.Dashboard.Scan
{
    public class ArchiveUploadDetailsPage : AddUploadDetailsPage
    {
        /// <summary>
        /// Any setup comes from the implicitly called base constructor.
        /// </summary>
        public ArchiveUploadDetailsPage()
        {
        }
    }
}
