/*
 * A Grid that draws a bound Rectangle as the border and background, with a single Content view
 * layered above it, and turns taps into a Command or a Clicked event. The rectangle copies the
 * button's alignment, size requests, border and background through bindings. It is
 * input-transparent, so taps reach the grid's TapGestureRecognizer, whose Command and
 * CommandParameter are bound to the button's. Adding a Clicked handler hooks the recognizer's
 * Tapped event instead and sets the recognizer's Command to null. The fill switches to
 * InactiveContentBackgroundColor when the control is disabled or the command cannot execute, but
 * only once a non-default inactive color is set.
 */
using Prism.Ioc;
using JaltaLio.Mobile.Presentation.Contracts;
using static JaltaLio.Mobile.Presentation.Core.Constants;
using System;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Shapes;
using Rectangle = Xamarin.Forms.Shapes.Rectangle;

namespace JaltaLio.Mobile.Presentation.Controls
{
    /// <summary>
    /// Control exposing a button with a border and
    /// with a single content of any type.
    /// </summary>
    [ContentProperty(nameof(Content))]
    public class BorderedButton : Grid
    {
        /// <summary>
        /// This is the default of InactiveContentBackgroundColor. OnPropertyChanged and
        /// OnCommandChanged compare against it with != to tell whether a caller has set their own
        /// inactive color, and skip inactive handling while it is unchanged.
        /// </summary>
        private static readonly Brush InactiveDefaultBackground = Color.Transparent;

        #region Bindable Properties
        /// <summary>
        /// Content control
        /// </summary>
        public static readonly BindableProperty ContentProperty = BindableProperty.Create(nameof(Content), typeof(View), typeof(BorderedButton), default(View), propertyChanged: ContentPropertyChanged);

        /// <summary>
        /// Button command.
        /// </summary>
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(BorderedButton), default(ICommand), propertyChanged: OnCommandChanged);

        /// <summary>
        /// Binable property for the command parameter to be used with the command.
        /// </summary>
        public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(BorderedButton), default(object));

        /// <summary>
        /// Border color.
        /// </summary>
        public static readonly BindableProperty BorderColorProperty = BindableProperty.Create(nameof(BorderColor), typeof(Brush), typeof(BorderedButton), null);

        /// <summary>
        /// Border radius.
        /// </summary>
        public static readonly BindableProperty BorderRadiusProperty = BindableProperty.Create(nameof(BorderRadius), typeof(double), typeof(BorderedButton), null);

        /// <summary>
        /// Border thickness.
        /// </summary>
        public static readonly BindableProperty BorderThicknessProperty = BindableProperty.Create(nameof(BorderThickness), typeof(double), typeof(BorderedButton), null);

        /// <summary>
        /// Contet background color.
        /// </summary>
        public static readonly BindableProperty ContentBackgroundColorProperty = BindableProperty.Create(nameof(ContentBackgroundColor), typeof(Brush), typeof(BorderedButton), null);

        /// <summary>
        /// Content background color when disabled.
        /// </summary>
        public static readonly BindableProperty InactiveContentBackgroundColorProperty = BindableProperty.Create(nameof(InactiveContentBackgroundColor), typeof(Brush), typeof(BorderedButton), InactiveDefaultBackground);
        #endregion

        #region Fields
        /// <summary>
        /// Used in OnPropertyChanged to check whether the control still has a platform renderer.
        /// </summary>
        private readonly IRendererResolver _rendererResolver;
        private readonly TapGestureRecognizer _tapGestureRecognizer;
        private readonly Rectangle _rectangle = new Rectangle();
        /// <summary>
        /// Holds every Clicked handler under one key, as a single combined delegate. The tap
        /// handler invokes that delegate, and it is removed as a whole when the renderer goes away.
        /// </summary>
        private readonly System.ComponentModel.EventHandlerList _listEventDelegates = new System.ComponentModel.EventHandlerList();
        #endregion

        /// <summary>
        /// The rectangle is added to Children before any content, so content added later is drawn
        /// above it. BorderedImageButton relies on this when it assigns Content in its own
        /// constructor.
        /// </summary>
        public BorderedButton()
        {
            // Without this, the rectangle would take taps meant for the recognizer on the grid.
            _rectangle.InputTransparent = true;
            _rendererResolver = ContainerLocator.Current.Resolve<IRendererResolver>();

            _rectangle.HorizontalOptions = LayoutOptions.Center;
            _rectangle.VerticalOptions = LayoutOptions.Center;

            // These bindings make the rectangle follow the button's alignment and size requests.
            // BorderColor becomes the stroke, BorderThickness the stroke width, and BorderRadius
            // both corner radii.
            _rectangle.SetBinding(View.HorizontalOptionsProperty, new Binding { Source = this, Path = HorizontalOptionsProperty.PropertyName });
            _rectangle.SetBinding(View.VerticalOptionsProperty, new Binding { Source = this, Path = VerticalOptionsProperty.PropertyName });
            _rectangle.SetBinding(HeightRequestProperty, new Binding { Source = this, Path = HeightRequestProperty.PropertyName });
            _rectangle.SetBinding(WidthRequestProperty, new Binding { Source = this, Path = WidthRequestProperty.PropertyName });
            _rectangle.SetBinding(Shape.StrokeProperty, new Binding { Source = this, Path = BorderColorProperty.PropertyName });
            _rectangle.SetBinding(Shape.StrokeThicknessProperty, new Binding { Source = this, Path = BorderThicknessProperty.PropertyName });
            _rectangle.SetBinding(Rectangle.RadiusXProperty, new Binding { Source = this, Path = BorderRadiusProperty.PropertyName });
            _rectangle.SetBinding(Rectangle.RadiusYProperty, new Binding { Source = this, Path = BorderRadiusProperty.PropertyName });
            // Fill is bound to ContentBackgroundColor. OnPropertyChanged and
            // OnCommandCanExecuteChanged also assign Fill directly to show the inactive color.
            _rectangle.SetBinding(Shape.FillProperty, new Binding { Source = this, Path = ContentBackgroundColorProperty.PropertyName });

            Children.Add(_rectangle);
            // The recognizer sits on the grid itself. Its bound Command and CommandParameter make
            // a tap execute the button's Command with the button's parameter.
            _tapGestureRecognizer = new TapGestureRecognizer();
            _tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, new Binding { Source = this, Path = CommandProperty.PropertyName });
            _tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding { Source = this, Path = CommandParameterProperty.PropertyName });

            this.GestureRecognizers.Add(_tapGestureRecognizer);
        }

        /// <summary>
        /// Clicked event.
        /// </summary>
        public event EventHandler Clicked
        {
            // Removing the handler before adding it keeps the recognizer subscribed exactly once,
            // however many Clicked handlers are added. Setting the recognizer's Command to null
            // means a tap no longer executes a command on this path.
            add
            {
                _tapGestureRecognizer.Tapped -= TapGestureRecognizer_Tapped;
                _tapGestureRecognizer.Tapped += TapGestureRecognizer_Tapped;
                _tapGestureRecognizer.Command = null;
                _listEventDelegates.AddHandler(nameof(Clicked), value);
            }
            remove
            {
                // Removal goes through UnsubscribeFromClicked. That also unhooks the recognizer's
                // Tapped handler and the command's CanExecuteChanged handler.
                UnsubscribeFromClicked(value);
            }
        }

        #region Bindable Properties
        /// <summary>
        /// Content control.
        /// </summary>
        public View Content
        {
            get { return (View)GetValue(ContentProperty); }
            set { SetValue(ContentProperty, value); }
        }

        /// <summary>
        /// Button command.
        /// </summary>
        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        /// <summary>
        /// Command parameter.
        /// </summary>
        public object CommandParameter
        {
            get { return GetValue(CommandParameterProperty); }
            set { SetValue(CommandParameterProperty, value); }
        }

        /// <summary>
        /// Border color.
        /// </summary>
        public Brush BorderColor
        {
            get { return (Brush)GetValue(BorderColorProperty); }
            set { SetValue(BorderColorProperty, value); }
        }

        /// <summary>
        /// Border radius.
        /// </summary>
        public double BorderRadius
        {
            get { return (double)GetValue(BorderRadiusProperty); }
            set { SetValue(BorderRadiusProperty, value); }
        }

        /// <summary>
        /// Border thickness.
        /// </summary>
        public double BorderThickness
        {
            get { return (double)GetValue(BorderThicknessProperty); }
            set { SetValue(BorderThicknessProperty, value); }
        }

        /// <summary>
        /// Content background color.
        /// </summary>
        public Brush ContentBackgroundColor
        {
            get { return (Brush)GetValue(ContentBackgroundColorProperty); }
            set { SetValue(ContentBackgroundColorProperty, value); }
        }

        /// <summary>
        /// Disable background.
        /// </summary>
        public Brush InactiveContentBackgroundColor
        {
            get { return (Brush)GetValue(InactiveContentBackgroundColorProperty); }
            set { SetValue(InactiveContentBackgroundColorProperty, value); }
        }
        #endregion

        #region Overrides
        protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            // Runs after the base handling. When the renderer property changes and the resolver
            // reports no renderer, all Clicked handlers are dropped.
            if (propertyName == BindableProperties.csRenderer && !_rendererResolver.HasRenderer(this))
            {
                // The list returns the combined delegate of every added Clicked handler, or null
                // if none were added. Removing that delegate clears them all at once.
                var sub = (EventHandler)_listEventDelegates[nameof(Clicked)];
                UnsubscribeFromClicked(sub);
            }
            else if (propertyName == VisualElement.IsEnabledProperty.PropertyName || propertyName == ContentBackgroundColorProperty.PropertyName)
            {
                // When enabled, the normal background is restored. When disabled, the inactive
                // color is used only if it differs from the transparent default; otherwise the
                // fill is left as it was.
                if (IsEnabled)
                {
                    _rectangle.Fill = ContentBackgroundColor;
                }
                else if (InactiveContentBackgroundColor != InactiveDefaultBackground)
                {
                    _rectangle.Fill = InactiveContentBackgroundColor;
                }
            }
        }
        #endregion

        #region Privates
        /// <summary>
        /// Tapped event.
        /// </summary>
        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            ((EventHandler)_listEventDelegates[nameof(Clicked)])?.Invoke(this, e);
        }

        /// <summary>
        /// Unsubscribe from tapped event.
        /// </summary>
        /// <param name="value"></param>
        private void UnsubscribeFromClicked(EventHandler value)
        {
            _tapGestureRecognizer.Tapped -= TapGestureRecognizer_Tapped;
            _listEventDelegates.RemoveHandler(nameof(Clicked), value);
            // Also stops the fill from following the command's CanExecute once Clicked is
            // unsubscribed.
            if (Command != null)
            {
                Command.CanExecuteChanged -= OnCommandCanExecuteChanged;
            }
        }
        #endregion

        #region Events
        /// <summary>
        /// Content property changed.
        /// </summary>
        private static void ContentPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is BorderedButton root)
            {
                // The old view is removed before the new one is added, so only one content view
                // sits above the rectangle. A null on either side is skipped.
                if (oldValue is View oldView)
                {
                    root.Children.Remove(oldView);
                }

                if (newValue is View view)
                {
                    root.Children.Add(view);
                }
            }
        }

        /// <summary>
        /// Command property changed.
        /// </summary>
        private static void OnCommandChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // The method returns early while the inactive color is still the default. With no
            // custom inactive color, the command's CanExecute never changes the fill. The check
            // runs when Command changes, so the inactive color must be set first.
            if (!(bindable is BorderedButton btn) || btn.InactiveContentBackgroundColor == InactiveDefaultBackground)
            {
                return;
            }

            // Unhooking the old command stops a replaced command from driving this button's fill.
            if (oldValue is ICommand oldCommand)
            {
                oldCommand.CanExecuteChanged -= btn.OnCommandCanExecuteChanged;
            }

            if (newValue is ICommand newCommand)
            {
                newCommand.CanExecuteChanged += btn.OnCommandCanExecuteChanged;

                // Called at once with the new command as sender, so the fill shows the current
                // CanExecute without waiting for the first event.
                btn.OnCommandCanExecuteChanged(newCommand, null);
            }
        }

        /// <summary>
        /// Command can execute changed.
        /// </summary>
        private void OnCommandCanExecuteChanged(object sender, EventArgs e)
        {
            // Events whose sender is not an ICommand are ignored. CanExecute is checked with the
            // current CommandParameter. For example, false gives InactiveContentBackgroundColor
            // and true gives ContentBackgroundColor.
            if (sender is ICommand command)
            {
                if (command.CanExecute(CommandParameter))
                {
                    _rectangle.Fill = ContentBackgroundColor;
                }
                else
                {
                    _rectangle.Fill = InactiveContentBackgroundColor;
                }
            }
        }
        #endregion
    }
}
