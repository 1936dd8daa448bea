/*
 * Runs a bound command once a ScrollView has been scrolled past a fraction of its content height,
 * for loading further data. The constructor sets a platform-dependent default fraction, which the
 * two-way bindable property can override. Each Scrolled event then compares the vertical offset
 * against content height times that fraction.
 */
using System.Windows.Input;
using Prism.Behaviors;
using Prism.Ioc;
using JaltaLio.Mobile.Application.Contracts.Services;
using JaltaLio.Mobile.Application.Core.Extensions;
using Xamarin.Forms;

namespace JaltaLio.Mobile.Presentation.Core.Behaviors
{
    public class RemainingItemsThresholdReachedScrollViewBehaviour : BehaviorBase<ScrollView>
    {
        public static readonly BindableProperty RemainingItemsThresholdReachedCommandProperty = BindableProperty.Create(
            nameof(RemainingItemsThresholdReachedCommand), typeof(ICommand), typeof(RemainingItemsThresholdReachedScrollViewBehaviour),
            default(ICommand), BindingMode.TwoWay);

        public static readonly BindableProperty PercentOfContentHeightToLoadNewPortionProperty =
            BindableProperty.Create(nameof(PercentOfContentHeightToLoadNewPortion),
                typeof(double), typeof(RemainingItemsThresholdReachedScrollViewBehaviour),
                null, BindingMode.TwoWay);

        /// <summary>
        /// Resolved once from the Prism container when the type is first initialized, so the
        /// container must be set up before any instance is created.
        /// </summary>
        private static readonly IEssentialsService _essentialsService =
            ContainerLocator.Current.Resolve<IEssentialsService>();

        public ICommand RemainingItemsThresholdReachedCommand
        {
            get => (ICommand) GetValue(RemainingItemsThresholdReachedCommandProperty);
            set => SetValue(RemainingItemsThresholdReachedCommandProperty, value);
        }

        public double PercentOfContentHeightToLoadNewPortion
        {
            get => (double) GetValue(PercentOfContentHeightToLoadNewPortionProperty);
            set => SetValue(PercentOfContentHeightToLoadNewPortionProperty, value);
        }

        public RemainingItemsThresholdReachedScrollViewBehaviour()
        {
            // Windows Phone gets 0.661; other platforms get 0.72 on phones and 0.68 on other
            // idioms.
            PercentOfContentHeightToLoadNewPortion = _essentialsService.DevicePlatform switch
            {
                Application.Core.Enums.RuntimeDevicePlatform.WindowsPhone => 0.661,
                _ => _essentialsService.DeviceIdiom == Application.Core.Enums.RuntimeDeviceIdiom.Phone ? 0.72 : 0.68
            };
        }

        protected override void OnAttachedTo(ScrollView bindable)
        {
            base.OnAttachedTo(bindable);
            bindable.Scrolled += Scrolled;
        }

        protected override void OnDetachingFrom(ScrollView bindable)
        {
            bindable.Scrolled -= Scrolled;
            base.OnDetachingFrom(bindable);
        }

        private void Scrolled(object sender, ScrolledEventArgs e)
        {
            // With a content height of 2000 and a fraction of 0.72, the threshold is 1440. ScrollY
            // 1400 returns early, while ScrollY 1440 or more reaches the command.
            if ( AssociatedObject.ContentSize.Height * PercentOfContentHeightToLoadNewPortion > e.ScrollY )
            {
                return;
            }

            // Runs on every scroll event past the threshold, so the command may execute many
            // times. A null command is skipped.
            RemainingItemsThresholdReachedCommand?.Execute();
        }
    }
}
