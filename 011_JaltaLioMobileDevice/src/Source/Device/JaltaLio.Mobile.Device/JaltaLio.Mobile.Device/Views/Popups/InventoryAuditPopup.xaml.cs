/*
 * Code-behind for a popup built on BasePopUp whose markup is compiled ahead of time; its only work
 * is loading that markup when constructed.
 */
using JaltaLio.Mobile.Device.Views.Bases;
using JaltaLio.Mobile.Application.Core.Enums.Inventory;
using JaltaLio.Mobile.Application.Core;
using JaltaLio.Mobile.Presentation.Core.Extensions;
using Xamarin.Forms.Xaml;
namespace JaltaLio.Mobile.Device.Views.Popups;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class InventoryAuditPopup : BasePopUp
{
    public InventoryAuditPopup()
    {
        // Builds the visual tree from the compiled XAML, so named elements declared in markup are
        // null until this runs.
        InitializeComponent();
    }
}
