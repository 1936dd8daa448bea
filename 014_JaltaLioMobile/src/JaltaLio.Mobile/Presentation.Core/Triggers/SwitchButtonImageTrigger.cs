/*
 * Trigger action that flips an image button between two volume icons by comparing the current
 * source's invariant string with the on-image name, and copies the chosen file name into ClassId.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JaltaLio.Mobile.Presentation.Core.Triggers;

public class SwitchButtonImageTrigger: TriggerAction<ImageButton>
{
    private const string VolumeOnImage = "volumeOn.png";
    private const string VolumeOffImage = "volumeOff.png";
    protected override void Invoke(ImageButton imageButton)
    {
        var imageConvertor = new ImageSourceConverter();
        // Any string other than the on-image name switches the button to the on-image.
        if (imageConvertor.ConvertToInvariantString(imageButton.Source) == VolumeOnImage)
        {
            imageButton.Source = ImageSource.FromFile(VolumeOffImage);
            imageButton.ClassId = VolumeOffImage;
        }
        else
        {
            imageButton.Source = ImageSource.FromFile(VolumeOnImage);
            imageButton.ClassId = VolumeOnImage;
        }
    }
}
