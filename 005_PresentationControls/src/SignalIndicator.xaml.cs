/*
 * Drives a ten-level bar display and an optional tone from an integer signal, which is expected to
 * be in the range 0 to 100. Each change to Signal goes to an events dispatcher. The dispatcher's
 * callback, ProcessSignalChanged, recolours the bars on the main thread. When SoundIndication is
 * on, it also glides the tone to a frequency derived from the signal. All tone helpers feed
 * SetToneAction and share _lastFrequencyValue, so a ramp down starts from wherever the last glide
 * ended. _lastSignalValue is recorded on every change, even with sound off, so turning sound on
 * later starts from the current level.
 */
using Prism.Ioc;
using JaltaLio.Mobile.Application.Contracts.Services;
using JaltaLio.Mobile.Application.Core.Models.Settings;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JaltaLio.Mobile.Presentation.Controls
{
    public partial class SignalIndicator : ContentView
    {
        /// <summary>
        /// Both the number of bar levels and the number of steps in a tone glide. A signal maps to
        /// level signal / 10, so 0–9 is level 0 and 90–99 is level 9.
        /// </summary>
        private const int LevelsCount = 10;
        private const int SectorsCount = 18;
        private const int MaxSignalValue = 100;
        /// <summary>
        /// Base frequency for signal 0. Glides add signal × _frequencyMultiplier to it, and
        /// SmoothEnableTone ramps up to exactly this value before gliding.
        /// </summary>
        private const int MinSignalFrequency = 700;

        private readonly TimeSpan OnOffToneDelay = TimeSpan.FromMilliseconds(1);
        private readonly TimeSpan ChangeToneDelay = TimeSpan.FromMilliseconds(5);

        private readonly IToneGenerator _toneGenerator;
        private readonly IEventsDispatcher<Tuple<int, int>> _dispatcher;

        private readonly double _frequencyMultiplier;
        private Dictionary<int, List<BoxView>> _sectors = new Dictionary<int, List<BoxView>>();
        private Action<double> SetToneAction;

        private int _lastSignalValue;
        private double _lastFrequencyValue;
        private bool isToneChanging;

        public SignalIndicator()
        {
            InitializeComponent();

            _toneGenerator = ContainerLocator.Current.Resolve<IToneGenerator>();

            var cfg = ContainerLocator.Current.Resolve<AppSettings>();
            // Frequency added per signal point, so signal 100 would sit the whole settings span
            // above MinSignalFrequency.
            _frequencyMultiplier = (cfg.TagSearchTone.MaxToneFrequency - cfg.TagSearchTone.MinToneFrequency) / MaxSignalValue;

            _dispatcher = ContainerLocator.Current.Resolve<IEventsDispatcher<Tuple<int, int>>>();
            // Signal changes reach ProcessSignalChanged only through this dispatcher, never
            // directly.
            _dispatcher.ProcessEventAction = ProcessSignalChanged;

            var views = _indicator.Children.ToArray();

            for (int i = 0; i < LevelsCount; i++)
            {
                var top = views[i] as BoxView;
                // Level i pairs child i with child 18 - i, so level 0 uses children 0 and 18.
                // Level 9 lists child 9 twice, and _indicator must have at least 19 children.
                var bottom = views[SectorsCount - i] as BoxView;
                _sectors.Add(i, new List<BoxView>() { top, bottom });
            }

            SetToneAction = (frequency) =>
            {
                // Positive values start or retune the tone, zero stops it, and negative values are
                // ignored.
                if (frequency > 0) { _toneGenerator.StartTestTone(frequency); return; }
                if (frequency == 0) { _toneGenerator.StopTestTone(); return; }
                return;
            };
        }

        // Using a BindableProperty as the backing store for Signal.  This enables animation, styling, binding, etc...
        public static readonly BindableProperty SignalProperty =
            BindableProperty.Create(nameof(Signal), typeof(int), typeof(SignalIndicator), default(int), BindingMode.OneWay, null, new BindableProperty.BindingPropertyChangedDelegate(OnSignalPropertyChanged), null, null);

        public int Signal
        {
            get { return (int)GetValue(SignalProperty); }
            set { SetValue(SignalProperty, value); }
        }

        // Using a BindableProperty as the backing store for SoundIndication.  This enables animation, styling, binding, etc...
        public static readonly BindableProperty SoundIndicationProperty =
            BindableProperty.Create(nameof(SoundIndication), typeof(bool), typeof(SignalIndicator), default(bool), BindingMode.OneWay, null, new BindableProperty.BindingPropertyChangedDelegate(OnSoundIndicationPropertyChanged), null, null);

        public bool SoundIndication
        {
            get { return (bool)GetValue(SoundIndicationProperty); }
            set { SetValue(SoundIndicationProperty, value); }
        }

        private static void OnSignalPropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            var control = (SignalIndicator)bindable;
            control.OnSignalChanged((int)oldvalue, (int)newvalue);
        }

        private static void OnSoundIndicationPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (SignalIndicator)bindable;
            control.OnSoundIndicationChanged((bool)oldValue, (bool)newValue);
        }

        private async void OnSoundIndicationChanged(bool oldvalue, bool newvalue)
        {
            if (newvalue)
            {
                // Turning sound on glides from signal 0 to the last level without the ramp up from
                // silence. If the last level is 0, the tone stays off.
                if (_lastSignalValue > 0)
                    await SmoothChangeTone(0, _lastSignalValue, SetToneAction);
            }
            else
            {
                await SmoothDisableTone(SetToneAction);
            }
        }

        private void OnSignalChanged(int oldValue, int newValue)
        {
            _dispatcher.TakeEvent(new Tuple<int, int>(oldValue, newValue));
        }

        private async Task ProcessSignalChanged(Tuple<int, int> tuple)
        {
            var oldValue = tuple.Item1;
            var newValue = tuple.Item2;

            // Folds 100 to 99 so that value / 10 stays within levels 0–9. 100 / 10 would ask
            // _sectors for level 10, which has no entry.
            if (newValue == MaxSignalValue)
                newValue -= 1;

            if (oldValue == MaxSignalValue)
                oldValue -= 1;

            Device.BeginInvokeOnMainThread(() =>
            {
                var startFrom = newValue / LevelsCount;
                var endAt = LevelsCount;
                var color = Color.LightGray;

                // A rising signal paints levels 0 through value / 10 green, so 35→72 colours
                // levels 0–7. A fall to a nonzero value greys only the levels above it, so 72→41
                // greys levels 5–9. A fall to 0 greys all ten.
                if (newValue > oldValue)
                {
                    endAt = startFrom + 1;
                    startFrom = 0;
                    color = Color.Green;
                }
                else if (newValue > 0)
                {
                    startFrom += 1;
                }

                for (int i = startFrom; i < endAt; i++)
                {
                    foreach (var item in _sectors[i])
                        item.BackgroundColor = color;
                }
            });

            // isToneChanging makes a change that arrives while a ramp is still awaiting skip the
            // tone update. That change still redraws the bars and still updates _lastSignalValue.
            if (SoundIndication && !isToneChanging)
            {
                isToneChanging = true;
                if (newValue == 0)
                {
                    await SmoothDisableTone(SetToneAction);
                }
                else if (oldValue == 0)
                {
                    // Set before SmoothEnableTone because that method glides up to
                    // _lastSignalValue.
                    _lastSignalValue = newValue;
                    await SmoothEnableTone(SetToneAction);
                }
                else
                {
                    await SmoothChangeTone(_lastSignalValue, newValue, SetToneAction);
                }

                isToneChanging = false;
            }

            _lastSignalValue = newValue;
        }

        private async Task SmoothChangeTone(double start, double end, Action<double> action)
        {
            // Eleven steps, including both ends, 5 ms apart. For example, 20→70 steps by 5 through
            // signals 20, 25 … 70, and each maps to signal × _frequencyMultiplier + 700.
            var step = (end - start) / LevelsCount;

            for (int i = 0; i <= LevelsCount; i++)
            {
                // Kept in the field so SmoothDisableTone can start its ramp from the last
                // frequency played.
                _lastFrequencyValue = ((start + (i * step)) * _frequencyMultiplier) + MinSignalFrequency;
                action.Invoke(_lastFrequencyValue);
                await Task.Delay(ChangeToneDelay);
            }
        }

        private async Task SmoothDisableTone(Action<double> action)
        {
            // Steps down by 2 every millisecond from the last frequency, so 1000 takes 500 calls.
            // The final call stops the tone even when the loop ends on 1 rather than 0.
            for (int i = (int)_lastFrequencyValue; i >= 0; i -= 2)
            {
                action.Invoke(i);
                await Task.Delay(OnOffToneDelay);
            }

            _lastFrequencyValue = 0;
            action.Invoke(_lastFrequencyValue);
        }

        private async Task SmoothEnableTone(Action<double> action)
        {
            // Rises from 0 to 700 in steps of 2. It then glides from signal 0, which is frequency
            // 700, up to _lastSignalValue, so the two phases join without a jump.
            for (int i = 0; i <= MinSignalFrequency; i += 2)
            {
                action.Invoke(i);
                await Task.Delay(OnOffToneDelay);
            }

            await SmoothChangeTone(0, _lastSignalValue, action);
        }
    }
}
