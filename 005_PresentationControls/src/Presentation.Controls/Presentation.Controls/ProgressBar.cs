/*
 * Draws a horizontal progress bar on top of a bordered button. An inner bordered button acts as
 * the fill, and two labels show a centred title and a right-side total. The constructor builds the
 * layout once and binds the fill and labels to this control's bindable properties, so colours,
 * text, font size, height and corner radius follow whatever is set on the outer control. Only the
 * fill's width is computed in code: whenever Width or ProgressBarPercent changes,
 * OnPropertyChanged sets the fill's WidthRequest to their product.
 */
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace JaltaLio.Mobile.Presentation.Controls
{
    public class ProgressBar : BorderedButton
    {
        #region Properties

        #region ProgressBarColor

        /// <summary>
        /// Brush used for both the border and the content background of the fill, through the
        /// bindings set in the constructor; it defaults to null.
        /// </summary>
        public static readonly BindableProperty ProgressBarColorProperty = BindableProperty.Create(
            propertyName: nameof(ProgressBarColor),
            returnType: typeof(Brush),
            declaringType: typeof(ProgressBar),
            defaultValue: default(Brush));

        public Brush ProgressBarColor
        {
            get => (Brush)GetValue(ProgressBarColorProperty);
            set => SetValue(ProgressBarColorProperty, value);
        }

        #endregion


        #region ProgressBarPercent

        /// <summary>
        /// Fraction of the control's width that the fill covers. It is multiplied by Width
        /// directly, so 0.25 on a 200-wide control gives a 50-wide fill, and 1 fills the whole
        /// width. OnPropertyChanged ignores negative values.
        /// </summary>
        public static readonly BindableProperty ProgressBarPercentProperty = BindableProperty.Create(
            propertyName: nameof(ProgressBarPercent),
            returnType: typeof(double),
            declaringType: typeof(ProgressBar),
            defaultValue: null);

        public double ProgressBarPercent
        {
            get => (double)GetValue(ProgressBarPercentProperty);
            set => SetValue(ProgressBarPercentProperty, value);
        }

        #endregion


        #region Title

        /// <summary>
        /// Text of the title label, which spans all three grid columns and is centred across the
        /// whole bar.
        /// </summary>
        public static readonly BindableProperty TitleProperty = BindableProperty.Create(
            propertyName: nameof(Title),
            returnType: typeof(string),
            declaringType: typeof(ProgressBar),
            defaultValue: default(string));

        public string Title
        {
            get => (string)GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }

        #endregion


        #region TotalTitle

        /// <summary>
        /// Text of the end-aligned label that sits in the fixed 46-unit middle column.
        /// </summary>
        public static readonly BindableProperty TotalTitleProperty = BindableProperty.Create(
            propertyName: nameof(TotalTitle),
            returnType: typeof(string),
            declaringType: typeof(ProgressBar),
            defaultValue: default(string));

        public string TotalTitle
        {
            get => (string)GetValue(TotalTitleProperty);
            set => SetValue(TotalTitleProperty, value);
        }

        #endregion


        #region TextFontSize

        /// <summary>
        /// Font size shared by both labels. It defaults to the platform's default named size for a
        /// Label, computed once when the property is registered.
        /// </summary>
        public static readonly BindableProperty TextFontSizeProperty = BindableProperty.Create(
            propertyName: nameof(TextFontSize),
            returnType: typeof(double),
            declaringType: typeof(ProgressBar),
            defaultValue: Device.GetNamedSize(NamedSize.Default, typeof(Label)));

        public double TextFontSize
        {
            get => (double)GetValue(TextFontSizeProperty);
            set => SetValue(TextFontSizeProperty, value);
        }

        #endregion


        #region TextTitleColor

        /// <summary>
        /// Colour of the title label only; the total label takes its colour from TextTotalColor.
        /// </summary>
        public static readonly BindableProperty TextTitleColorProperty = BindableProperty.Create(
            propertyName: nameof(TextTitleColor),
            returnType: typeof(Color),
            declaringType: typeof(ProgressBar),
            defaultValue: null);
        public Color TextTitleColor
        {
            get => (Color)GetValue(TextTitleColorProperty);
            set => SetValue(TextTitleColorProperty, value);
        }

        #endregion


        #region TextTotalColor

        public static readonly BindableProperty TextTotalColorProperty = BindableProperty.Create(
            propertyName: nameof(TextTotalColor),
            returnType: typeof(Color),
            declaringType: typeof(ProgressBar),
            defaultValue: null);

        public Color TextTotalColor
        {
            get => (Color)GetValue(TextTotalColorProperty);
            set => SetValue(TextTotalColorProperty, value);
        }

        #endregion

        #endregion


        #region Constructor

        /// <summary>
        /// Inner button that draws the filled part. It is created with the field, so the
        /// constructor and OnPropertyChanged work on the same instance.
        /// </summary>
        private readonly BorderedButton _borderedButtonProgress = new BorderedButton();
        public ProgressBar()
        {
            // The fill does not take input, so it never takes touches itself.
            _borderedButtonProgress.InputTransparent = true;
            // Start alignment anchors the fill to the left edge, so a larger WidthRequest grows it
            // rightwards instead of from the centre.
            _borderedButtonProgress.HorizontalOptions = LayoutOptions.Start;
            _borderedButtonProgress.VerticalOptions = LayoutOptions.Center;
            _borderedButtonProgress.BorderThickness = 0;
            // The fill takes this control's height and corner radius. Both its border and its
            // content background come from ProgressBarColor, so it reads as one solid shape inside
            // the outer outline.
            _borderedButtonProgress.SetBinding(HeightRequestProperty, new Binding { Source = this, Path = HeightRequestProperty.PropertyName });
            _borderedButtonProgress.SetBinding(BorderRadiusProperty, new Binding { Source = this, Path = BorderRadiusProperty.PropertyName });
            _borderedButtonProgress.SetBinding(BorderColorProperty, new Binding { Source = this, Path = ProgressBarColorProperty.PropertyName });
            _borderedButtonProgress.SetBinding(ContentBackgroundColorProperty, new Binding { Source = this, Path = ProgressBarColorProperty.PropertyName });

            // Three columns: a star column that takes all leftover width, a fixed 46-unit column
            // for the total, and a 10-unit column that keeps the total off the right edge. On a
            // 300-wide grid the star column is 300 - 46 - 10 = 244.
            Grid grdMain = new Grid
            {
                RowSpacing = 0,
                ColumnSpacing = 0,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(46) },
                    new ColumnDefinition { Width = new GridLength(10) }
                }
            };

            Label lblTitle = new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                FontAttributes = FontAttributes.Bold
            };
            lblTitle.SetBinding(Label.TextProperty, new Binding { Source = this, Path = TitleProperty.PropertyName });
            lblTitle.SetBinding(Label.FontSizeProperty, new Binding { Source = this, Path = TextFontSizeProperty.PropertyName });
            lblTitle.SetBinding(Label.TextColorProperty, new Binding { Source = this, Path = TextTitleColorProperty.PropertyName });

            Label lblTotal = new Label
            {
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center,
                FontAttributes = FontAttributes.Bold
            };
            lblTotal.SetBinding(Label.TextProperty, new Binding { Source = this, Path = TotalTitleProperty.PropertyName });
            lblTotal.SetBinding(Label.FontSizeProperty, new Binding { Source = this, Path = TextFontSizeProperty.PropertyName });
            lblTotal.SetBinding(Label.TextColorProperty, new Binding { Source = this, Path = TextTotalColorProperty.PropertyName });

            // The fill spans all three columns, so it can reach the full width of the grid.
            Grid.SetColumn(_borderedButtonProgress, 0);
            Grid.SetColumnSpan(_borderedButtonProgress, 3);

            Grid.SetColumn(lblTitle, 0);
            Grid.SetColumnSpan(lblTitle, 3);

            // The total sits only in the middle column and is end-aligned, which leaves the
            // 10-unit column as a right margin.
            Grid.SetColumn(lblTotal, 1);

            // Add order sets drawing order: the fill goes first, so both labels are drawn above
            // it.
            grdMain.Children.Add(_borderedButtonProgress);
            grdMain.Children.Add(lblTitle);
            grdMain.Children.Add(lblTotal);

            Content = grdMain;
        }

        #endregion

        #region INotifyPropertyChanged

        /// <summary>
        /// Runs on every property change. The base call comes first so that normal notification
        /// still happens for properties the checks below ignore.
        /// </summary>
        protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            if (propertyName == WidthProperty.PropertyName || propertyName == ProgressBarPercentProperty.PropertyName)
            {
                // Width is not positive before the control has been laid out, so the fill is left
                // alone until a real width exists. A negative percent also leaves the previous
                // fill width in place.
                if (Width > 0 && ProgressBarPercent >= 0)
                {
                    _borderedButtonProgress.WidthRequest = Width * ProgressBarPercent;
                }
            }
        }

        #endregion
    }
}
