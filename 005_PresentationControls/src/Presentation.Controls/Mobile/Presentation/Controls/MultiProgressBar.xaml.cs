/*
 * Draws up to three horizontal progress bars, each a box view with a label, inside a Grid whose
 * children come from the XAML part of this class. Each bar has bindable properties for its color,
 * percent, title and title color. The constructor binds the children to those properties with the
 * control itself as source, so values flow from the control to the children. OnPropertyChanged
 * resizes every bar whenever the control's width or any percent changes. Changing Mode hides or
 * moves children to show one, two or three bars, or bars without titles.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JaltaLio.Mobile.Presentation.Controls
{
    public partial class MultiProgressBar : Grid
    {
        /// <summary>
        /// Bound in the constructor to the right box view's BackgroundColor, which is what colors
        /// that bar.
        /// </summary>
        public static readonly BindableProperty RightSideProgressBarColorProperty =
            BindableProperty.Create(
                propertyName: nameof(RightSideProgressBarColor),
                returnType: typeof(Color),
                declaringType: typeof(MultiProgressBar),
                defaultValue: default(Color));

        /// <summary>
        /// Used as a fraction of the control's width, not as a 0–100 number: 0.5 on a 300-wide
        /// control gives a 150-wide bar, while 50 would ask for 15000.
        /// </summary>
        public static readonly BindableProperty RightSideProgressBarPercentProperty =
            BindableProperty.Create(
                propertyName: nameof(RightSideProgressBarPercent),
                returnType: typeof(double),
                declaringType: typeof(MultiProgressBar),
                defaultValue: default(double));

        /// <summary>
        /// Bound to the right label's Text; null leaves the label empty.
        /// </summary>
        public static readonly BindableProperty RightSideTitleProperty =
            BindableProperty.Create(
                propertyName: nameof(RightSideTitle),
                returnType: typeof(string),
                declaringType: typeof(MultiProgressBar),
                defaultValue: default(string));

        public static readonly BindableProperty RightSideTitleColorProperty =
            BindableProperty.Create(
                propertyName: nameof(RightSideTitleColor),
                returnType: typeof(Color),
                declaringType: typeof(MultiProgressBar),
                defaultValue: default(Color));

        public static readonly BindableProperty CenterSideProgressBarColorProperty =
            BindableProperty.Create(
                propertyName: nameof(CenterSideProgressBarColor),
                returnType: typeof(Color),
                declaringType: typeof(MultiProgressBar),
                defaultValue: default(Color));

        public static readonly BindableProperty CenterSideProgressBarPercentProperty =
            BindableProperty.Create(
                propertyName: nameof(CenterSideProgressBarPercent),
                returnType: typeof(double),
                declaringType: typeof(MultiProgressBar),
                defaultValue: default(double));

        public static readonly BindableProperty CenterSideTitleProperty =
            BindableProperty.Create(
                propertyName: nameof(CenterSideTitle),
                returnType: typeof(string),
                declaringType: typeof(MultiProgressBar),
                defaultValue: default(string));

        public static readonly BindableProperty CenterSideTitleColorProperty =
            BindableProperty.Create(
                propertyName: nameof(CenterSideTitleColor),
                returnType: typeof(Color),
                declaringType: typeof(MultiProgressBar),
                defaultValue: default(Color));

        public static readonly BindableProperty LeftSideProgressBarColorProperty =
            BindableProperty.Create(
                propertyName: nameof(LeftSideProgressBarColor),
                returnType: typeof(Color),
                declaringType: typeof(MultiProgressBar),
                defaultValue: default(Color));

        public static readonly BindableProperty LeftSideProgressBarPercentProperty =
            BindableProperty.Create(
                propertyName: nameof(LeftSideProgressBarPercent),
                returnType: typeof(double),
                declaringType: typeof(MultiProgressBar),
                defaultValue: default(double));

        public static readonly BindableProperty LeftSideTitleProperty =
            BindableProperty.Create(
                propertyName: nameof(LeftSideTitle),
                returnType: typeof(string),
                declaringType: typeof(MultiProgressBar),
                defaultValue: default(string));

        public static readonly BindableProperty LeftSideTitleColorProperty =
            BindableProperty.Create(
                propertyName: nameof(LeftSideTitleColor),
                returnType: typeof(Color),
                declaringType: typeof(MultiProgressBar),
                defaultValue: default(Color));

        /// <summary>
        /// A single style shared by all three labels through their Style bindings.
        /// </summary>
        public static readonly BindableProperty TextStyleProperty =
            BindableProperty.Create(
                propertyName: nameof(TextStyle),
                returnType: typeof(Style),
                declaringType: typeof(MultiProgressBar),
                defaultValue: default(Style));

        /// <summary>
        /// Defaults to 1 and drives the HeightRequest of all three box views together, so the bars
        /// can't have different heights through this property.
        /// </summary>
        public static readonly BindableProperty ProgressHeightRequestProperty =
            BindableProperty.Create(
                propertyName: nameof(ProgressHeightRequest),
                returnType: typeof(double),
                declaringType: typeof(MultiProgressBar),
                defaultValue: 1d);

        /// <summary>
        /// Xamarin.Forms runs the callback only when the value actually changes, so a control left
        /// at the default Single never runs the Single branch and keeps the XAML layout.
        /// </summary>
        public static readonly BindableProperty ModeProperty =
           BindableProperty.Create(
               propertyName: nameof(Mode),
               returnType: typeof(MultiProgressBarMode),
               declaringType: typeof(MultiProgressBar),
               defaultValue: MultiProgressBarMode.Single,
               propertyChanged: ModePropertyChanged);

        public MultiProgressBar()
        {
            // Must run first: the ctr* fields are created here, and the SetBinding calls below
            // would hit null without it.
            InitializeComponent();

            // Source = this makes each binding read from the control itself, whatever
            // BindingContext the control or its children receive.
            ctrRightSideProgressLabel.SetBinding(Label.TextProperty, new Binding {
                Source = this,
                Path = RightSideTitleProperty.PropertyName,
            });

            // StyleProperty, BackgroundColorProperty and HeightRequestProperty are the
            // VisualElement statics inherited through Grid, so they target the same properties on
            // the label or box view.
            ctrRightSideProgressLabel.SetBinding(StyleProperty, new Binding {
                Source = this,
                Path = TextStyleProperty.PropertyName,
            });

            ctrRightSideProgressLabel.SetBinding(Label.TextColorProperty, new Binding {
                Source = this,
                Path = RightSideTitleColorProperty.PropertyName,
            });

            ctrCenterSideProgressLabel.SetBinding(Label.TextProperty, new Binding {
                Source = this,
                Path = CenterSideTitleProperty.PropertyName,
            });

            ctrCenterSideProgressLabel.SetBinding(StyleProperty, new Binding {
                Source = this,
                Path = TextStyleProperty.PropertyName,
            });

            ctrCenterSideProgressLabel.SetBinding(Label.TextColorProperty, new Binding {
                Source = this,
                Path = CenterSideTitleColorProperty.PropertyName,
            });

            ctrLeftSideProgressLabel.SetBinding(Label.TextProperty, new Binding {
                Source = this,
                Path = LeftSideTitleProperty.PropertyName,
            });

            ctrLeftSideProgressLabel.SetBinding(StyleProperty, new Binding {
                Source = this,
                Path = TextStyleProperty.PropertyName,
            });

            ctrLeftSideProgressLabel.SetBinding(Label.TextColorProperty, new Binding {
                Source = this,
                Path = LeftSideTitleColorProperty.PropertyName,
            });

            // The bar colors come from these box views' backgrounds, not from a native progress
            // control.
            ctrRightSideProgressBoxView.SetBinding(BackgroundColorProperty, new Binding {
                Source = this,
                Path = RightSideProgressBarColorProperty.PropertyName,
            });

            ctrCenterSideProgressBoxView.SetBinding(BackgroundColorProperty, new Binding {
                Source = this,
                Path = CenterSideProgressBarColorProperty.PropertyName,
            });

            ctrLeftSideProgressBoxView.SetBinding(BackgroundColorProperty, new Binding {
                Source = this,
                Path = LeftSideProgressBarColorProperty.PropertyName,
            });

            // Height is bound for all three bars, while widths are set by hand in
            // OnPropertyChanged.
            ctrRightSideProgressBoxView.SetBinding(HeightRequestProperty, new Binding {
                Source = this,
                Path = ProgressHeightRequestProperty.PropertyName,
            });

            ctrLeftSideProgressBoxView.SetBinding(HeightRequestProperty, new Binding {
                Source = this,
                Path = ProgressHeightRequestProperty.PropertyName,
            });

            ctrCenterSideProgressBoxView.SetBinding(HeightRequestProperty, new Binding {
                Source = this,
                Path = ProgressHeightRequestProperty.PropertyName,
            });
        }

        protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // Base call first so normal PropertyChanged notification still happens before the bars
            // are resized.
            base.OnPropertyChanged(propertyName);

            // SetValue reports bindable changes through this method by property name, and Width
            // changes after each layout pass, so these four names cover every input to the bar
            // widths.
            if (propertyName == WidthProperty.PropertyName ||
                propertyName == RightSideProgressBarPercentProperty.PropertyName ||
                propertyName == CenterSideProgressBarPercentProperty.PropertyName ||
                propertyName == LeftSideProgressBarPercentProperty.PropertyName) {

                // Width is -1 before the first layout, so without this check the bars would get
                // negative width requests.
                if (Width > 0) {
                    // All three bars are recalculated even when only one percent changed. Example:
                    // Width 320 and RightSideProgressBarPercent 0.25 give 80, and a NaN percent
                    // gives 0.
                    ctrRightSideProgressBoxView.WidthRequest = Width * NormaliseWidthValue(RightSideProgressBarPercent);
                    ctrCenterSideProgressBoxView.WidthRequest = Width * NormaliseWidthValue(CenterSideProgressBarPercent);
                    ctrLeftSideProgressBoxView.WidthRequest = Width * NormaliseWidthValue(LeftSideProgressBarPercent);
                }
            }
        }

        public Color RightSideProgressBarColor
        {
            get => (Color)GetValue(RightSideProgressBarColorProperty);
            set => SetValue(RightSideProgressBarColorProperty, value);
        }

        public double RightSideProgressBarPercent
        {
            get => (double)GetValue(RightSideProgressBarPercentProperty);
            set => SetValue(RightSideProgressBarPercentProperty, value);
        }

        public string RightSideTitle
        {
            get => (string)GetValue(RightSideTitleProperty);
            set => SetValue(RightSideTitleProperty, value);
        }

        public Color RightSideTitleColor
        {
            get => (Color)GetValue(RightSideTitleColorProperty);
            set => SetValue(RightSideTitleColorProperty, value);
        }

        public Color CenterSideProgressBarColor
        {
            get => (Color)GetValue(CenterSideProgressBarColorProperty);
            set => SetValue(CenterSideProgressBarColorProperty, value);
        }

        public double CenterSideProgressBarPercent
        {
            get => (double)GetValue(CenterSideProgressBarPercentProperty);
            set => SetValue(CenterSideProgressBarPercentProperty, value);
        }

        public string CenterSideTitle
        {
            get => (string)GetValue(CenterSideTitleProperty);
            set => SetValue(CenterSideTitleProperty, value);
        }

        public Color CenterSideTitleColor
        {
            get => (Color)GetValue(CenterSideTitleColorProperty);
            set => SetValue(CenterSideTitleColorProperty, value);
        }

        public Color LeftSideProgressBarColor
        {
            get => (Color)GetValue(LeftSideProgressBarColorProperty);
            set => SetValue(LeftSideProgressBarColorProperty, value);
        }

        public double LeftSideProgressBarPercent
        {
            get => (double)GetValue(LeftSideProgressBarPercentProperty);
            set => SetValue(LeftSideProgressBarPercentProperty, value);
        }

        public string LeftSideTitle
        {
            get => (string)GetValue(LeftSideTitleProperty);
            set => SetValue(LeftSideTitleProperty, value);
        }

        public Color LeftSideTitleColor
        {
            get => (Color)GetValue(LeftSideTitleColorProperty);
            set => SetValue(LeftSideTitleColorProperty, value);
        }

        public Style TextStyle
        {
            get => (Style)GetValue(TextStyleProperty);
            set => SetValue(TextStyleProperty, value);
        }

        public double ProgressHeightRequest
        {
            get => (double)GetValue(ProgressHeightRequestProperty);
            set => SetValue(ProgressHeightRequestProperty, value);
        }

        public MultiProgressBarMode Mode
        {
            get => (MultiProgressBarMode)GetValue(ModeProperty);
            set => SetValue(ModeProperty, value);
        }

        private static void ModePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var mode = MultiProgressBarMode.Single;

            // The new value is converted to text and parsed back. An undefined number such as 7
            // parses to 7, matches no case and changes nothing.
            if (bindable is MultiProgressBar control && Enum.TryParse(newValue.ToString(), out mode)) {
                switch (mode) {
                    // Leaves only the right bar and label. No branch restores what another branch
                    // hid or moved, so the result depends on the order of mode changes.
                    case MultiProgressBarMode.Single:
                        control.ctrLeftSideProgressBoxView.IsVisible = false;
                        control.ctrLeftSideProgressLabel.IsVisible = false;
                        control.ctrCenterSideProgressBoxView.IsVisible = false;
                        control.ctrCenterSideProgressLabel.IsVisible = false;
                        break;
                    // Hides only the left pair. The center label moves to column 1, spans two
                    // columns and aligns to the start, while the center box view keeps its place.
                    case MultiProgressBarMode.Dual:
                        control.ctrLeftSideProgressBoxView.IsVisible = false;
                        control.ctrLeftSideProgressLabel.IsVisible = false;
                        control.ctrCenterSideProgressLabel.HorizontalOptions = LayoutOptions.Start;
                        control.ctrCenterSideProgressLabel.SetValue(Grid.ColumnProperty, 1);
                        control.ctrCenterSideProgressLabel.SetValue(Grid.ColumnSpanProperty, 2);
                        break;
                    // Changes nothing, so it shows all three bars only if no earlier mode has
                    // hidden any.
                    case MultiProgressBarMode.Triple:
                        break;
                    // Bars stay visible, and RowSpacing 0 removes the grid's gap between rows once
                    // the labels are hidden.
                    case MultiProgressBarMode.WithoutTitles:
                        control.ctrCenterSideProgressLabel.IsVisible = false;
                        control.ctrLeftSideProgressLabel.IsVisible = false;
                        control.ctrRightSideProgressLabel.IsVisible = false;
                        control.RowSpacing = 0;
                        break;
                }
            }
        }

        /// <summary>
        /// Only NaN is replaced with 0. Negative, infinite and values above 1 pass through
        /// unchanged into WidthRequest.
        /// </summary>
        private double NormaliseWidthValue(double value) => double.IsNaN(value) ? default(double) : value;
    }
}
