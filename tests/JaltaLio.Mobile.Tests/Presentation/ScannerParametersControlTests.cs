/*
 * Builds ScannerParametersControl against substitutes whose reader configuration allows power from
 * 10 to 30, then checks what the control shows and writes back. The FakeServices field is created
 * before the constructor body runs. The locator is therefore reset before the configuration is
 * programmed and before any control resolves it.
 */
using System;
using JaltaLio.Mobile.Application.Contracts.Services;
using JaltaLio.Mobile.Application.Core.Enums.Scanning;
using JaltaLio.Mobile.Presentation.Controls;
using JaltaLio.Mobile.Reader.Interfaces;
using NSubstitute;
using Xamarin.Forms;
using Xunit;

namespace JaltaLio.Mobile.Tests.Presentation
{
    // The scan parameters control (power slider, session, scan mode) writes the reader configuration.
    [Collection(nameof(PresentationCollection))]
    public class ScannerParametersControlTests
    {
        private readonly FakeServices _services = new FakeServices();
        private readonly IReaderConfiguration _configuration;

        public ScannerParametersControlTests()
        {
            // Runs main-thread work inline, so the control's updates finish before the asserts.
            _services.Get<IEssentialsService>().When(e => e.ExecuteInMainThread(Arg.Any<Action>())).Do(ci => ci.Arg<Action>()());
            _configuration = _services.Get<IReaderConfiguration>();
            // Properties set on the substitute keep their values, which gives the control its
            // power range to clamp to.
            _configuration.MinimumPower = 10;
            _configuration.MaximumPower = 30;
        }

        /// <summary>
        /// A stored power of 5 is below the minimum, so opening the control writes 10 back to the
        /// configuration; 10 and 24 pass unchanged.
        /// </summary>
        [Theory]
        [InlineData(5, 10)]
        [InlineData(10, 10)]
        [InlineData(24, 24)]
        public void Opening_raises_the_reader_power_to_at_least_its_minimum(int configured, int expected)
        {
            _configuration.OutputPower = configured;

            var control = new ScannerParametersControl();

            Assert.Equal(expected, control.OutputPower);
            Assert.Equal(expected, _configuration.OutputPower);
        }

        /// <summary>
        /// A slider value of 25.4 lands on the whole number 25; 40 is held to the maximum of 30,
        /// and 2 to the minimum of 10.
        /// </summary>
        [Theory]
        [InlineData(25.4, 25)]
        [InlineData(40, 30)]
        [InlineData(2, 10)]
        public void Moving_the_slider_sets_the_reader_power_within_its_range(double value, int expected)
        {
            _configuration.OutputPower = 20;
            var control = new ScannerParametersControl();

            // The slider is looked up by its name in the control's layout, so renaming that
            // element breaks this test.
            control.FindByName<Slider>("ctrSlider").Value = value;

            Assert.Equal(expected, _configuration.OutputPower);
            Assert.Equal(expected, control.OutputPower);
        }

        [Fact]
        public void Opens_on_the_speed_preset_and_a_chosen_session_goes_to_the_reader()
        {
            var control = new ScannerParametersControl();

            Assert.Equal((1, InventoryCommandMode.TagFocus), (control.SelectedSession, control.SelectedScanMode));
            // Opening the control already writes the default session 1 to the reader.
            Assert.Equal(1, _configuration.SessionMode);

            control.SelectedSession = 3;

            Assert.Equal(3, _configuration.SessionMode);
        }

        [Theory]
        [InlineData(false, ScannerParametersControlMode.Simple, false)]
        [InlineData(true, ScannerParametersControlMode.Extended, true)]
        public void Custom_scan_settings_preference_opens_the_extended_mode(bool useCustom, ScannerParametersControlMode mode, bool settingsButtonVisible)
        {
            // This preference alone decides the mode and whether the settings button shows.
            _services.Get<IApplicationPreferences>().UseCustomScanSettings.Returns(useCustom);

            var control = new ScannerParametersControl();

            Assert.Equal(mode, control.Mode);
            Assert.Equal(settingsButtonVisible, control.FindByName<BorderedImageButton>("ctrBorderedImageButtonSettings").IsVisible);
        }
    }
}
