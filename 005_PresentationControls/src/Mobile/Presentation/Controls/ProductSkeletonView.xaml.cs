/*
 * Loading placeholder for a product card. It works like the order skeleton but with four skeleton
 * child views, and those children plus the control itself are visible only while IsLoading is
 * true.
 */
using Xamarin.Essentials;
using Xamarin.Forms;

namespace JaltaLio.Mobile.Presentation.Controls
{
    public partial class ProductSkeletonView : BorderedButton
    {
        #region Fields

        /// <summary>
        /// IsLoading defaults to false, so the control is hidden until a caller sets it to true.
        /// </summary>
        public static readonly BindableProperty IsLoadingProperty = BindableProperty.Create(
            nameof(IsLoading),
            typeof(bool),
            typeof(ProductSkeletonView));

        #endregion
        #region Properties

        public bool IsLoading
        {
            get { return (bool)GetValue(IsLoadingProperty); }
            set { SetValue(IsLoadingProperty, value); }
        }

        #endregion
        #region Methods

        #region Public methods

        public ProductSkeletonView()
        {
            InitializeComponent();
            ctrSkeletonView1.SetBinding(IsVisibleProperty, new Binding
            {
                Source = this,
                Path = IsLoadingProperty.PropertyName
            });

            ctrSkeletonView2.SetBinding(IsVisibleProperty, new Binding
            {
                Source = this,
                Path = IsLoadingProperty.PropertyName
            });

            ctrSkeletonView3.SetBinding(IsVisibleProperty, new Binding
            {
                Source = this,
                Path = IsLoadingProperty.PropertyName
            });

            ctrSkeletonView4.SetBinding(IsVisibleProperty, new Binding
            {
                Source = this,
                Path = IsLoadingProperty.PropertyName
            });

            // Binding this control's own IsVisible hides the entire bordered card, not only the
            // skeleton shapes, once loading ends.
            SetBinding(IsVisibleProperty, new Binding
            {
                Source = this,
                Path = IsLoadingProperty.PropertyName
            });
        }

        #endregion
        #endregion
    }
}
