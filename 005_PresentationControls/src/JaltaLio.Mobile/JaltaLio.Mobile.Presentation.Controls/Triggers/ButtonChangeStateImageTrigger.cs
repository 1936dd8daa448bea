/*
 * Swaps a bordered image button's image on each invocation; the first call shows SecondSource, the
 * next InitialSource, and so on alternately.
 */
using Xamarin.Forms;

namespace JaltaLio.Mobile.Presentation.Controls.Triggers
{
    public class ButtonChangeStateImageTrigger : TriggerAction<BorderedImageButton>
    {
        /// <summary>
        /// Kept per trigger-action instance and starts false; a null sender leaves it unflipped.
        /// </summary>
        private bool _isExpanded;
        public ImageSource InitialSource { get; set; }
        public ImageSource SecondSource { get; set; }

        protected override void Invoke(BorderedImageButton sender)
        {
            if (sender is null)
                return;

            _isExpanded = !_isExpanded;
            if (_isExpanded)
                sender.ImageSource = SecondSource;
            else
                sender.ImageSource = InitialSource;
        }
    }
}
