/*
 * A StackLayout with no members of its own; its children come from the companion XAML that
 * InitializeComponent loads.
 */
using Xamarin.Forms;

namespace JaltaLio.Mobile.Presentation.Controls
{
    public partial class ProductsLoadingView : StackLayout
    {
        #region Methods

        #region Public methods

        public ProductsLoadingView()
        {
            InitializeComponent();
        }

        #endregion
        #endregion
    }
}
