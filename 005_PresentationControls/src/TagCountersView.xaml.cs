/*
 * Grid-based view that declares bindable properties and no logic. None of the properties has a
 * change callback, so setting one only stores the value and raises the standard change
 * notifications. Any visible effect comes from whatever binds to these values. Apart from the
 * background colour, every property starts at its type's default until it is bound.
 */
using JaltaLio.Mobile.Application.Core.Enums.Tags;
using System.ComponentModel;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JaltaLio.Mobile.Presentation.Controls
{
    public partial class TagCountersView : Grid
    {
        /// <summary>
        /// Defaults to Transparent. The other properties default to false, null, or the zero value
        /// of ScannedTagTypes.
        /// </summary>
        public static readonly BindableProperty ViewBackgroundColorProperty = BindableProperty.Create(nameof(ViewBackgroundColor),
            typeof(Color), typeof(TagCountersView), Color.Transparent);

        public static readonly BindableProperty ShowUnknownDraftProperty = BindableProperty.Create(nameof(ShowUnknownDraft),
            typeof(bool), typeof(TagCountersView));

        /// <summary>
        /// Typed only as INotifyPropertyChanged, so any object raising change notifications can be
        /// bound. Nothing here checks its members.
        /// </summary>
        public static readonly BindableProperty CountersVmProperty = BindableProperty.Create(nameof(CountersVm),
            typeof(INotifyPropertyChanged), typeof(TagCountersView));

        /// <summary>
        /// Command and CommandParameter are only stored; this class never executes or queries the
        /// command.
        /// </summary>
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command),
            typeof(ICommand), typeof(TagCountersView));

        public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(nameof(CommandParameter),
            typeof(object), typeof(TagCountersView));

        /// <summary>
        /// Holds the zero value of ScannedTagTypes until something sets or binds it.
        /// </summary>
        public static readonly BindableProperty ActiveTagTypeProperty = BindableProperty.Create(nameof(ActiveTagType),
            typeof(ScannedTagTypes), typeof(TagCountersView));

        public TagCountersView()
        {
            InitializeComponent();
        }

        public Color ViewBackgroundColor
        {
            get { return (Color)GetValue(ViewBackgroundColorProperty); }
            set { SetValue(ViewBackgroundColorProperty, value); }
        }

        public bool ShowUnknownDraft
        {
            get { return (bool)GetValue(ShowUnknownDraftProperty); }
            set { SetValue(ShowUnknownDraftProperty, value); }
        }

        public INotifyPropertyChanged CountersVm
        {
            get { return (INotifyPropertyChanged)GetValue(CountersVmProperty); }
            set { SetValue(CountersVmProperty, value); }
        }

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        public object CommandParameter
        {
            get { return GetValue(CommandParameterProperty); }
            set { SetValue(CommandParameterProperty, value); }
        }

        public ScannedTagTypes ActiveTagType
        {
            get { return (ScannedTagTypes)GetValue(ActiveTagTypeProperty); }
            set { SetValue(ActiveTagTypeProperty, value); }
        }
    }
}
