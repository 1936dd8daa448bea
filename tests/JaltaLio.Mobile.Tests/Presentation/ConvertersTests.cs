/*
 * Calls each value converter directly and checks its output for ordinary, boundary and wrong-typed
 * inputs. The converters that look up images or translations get their services from the container
 * locator. Those tests first build a FakeServices and program its substitute to echo the key it
 * receives, which turns the converter's choice into a readable string.
 */
using System;
using System.Globalization;
using JaltaLio.Mobile.Application.Contracts.Services;
using JaltaLio.Mobile.Application.Core.Enums.Scanning;
using JaltaLio.Mobile.Presentation.Core;
using JaltaLio.Mobile.Presentation.Core.Converters;
using NSubstitute;
using Xamarin.Forms;
using Xunit;

namespace JaltaLio.Mobile.Tests.Presentation
{
    // The converters that decide what the data-loading popup, the product rows and the reader's battery indicator show.
    [Collection(nameof(PresentationCollection))]
    public class ConvertersTests
    {
        /// <summary>
        /// The invariant culture keeps results the same whatever the device locale.
        /// </summary>
        private static readonly CultureInfo Culture = CultureInfo.InvariantCulture;

        /// <summary>
        /// A non-bool value such as 3 or null makes the result false, even beside true values.
        /// </summary>
        [Theory]
        [InlineData(new object[] { true, true, true }, true)]
        [InlineData(new object[] { true, false, true }, false)]
        [InlineData(new object[] { true, 3 }, false)]
        [InlineData(new object[] { true, null }, false)]
        public void AllTrue_shows_only_when_every_condition_holds(object[] values, bool expected)
        {
            Assert.Equal(expected, new AllTrueMultiValueConverter().Convert(values, typeof(bool), null, Culture));
        }

        /// <summary>
        /// In the third row the scan meets "x" first and returns false, so the later true is never
        /// reached.
        /// </summary>
        [Theory]
        [InlineData(new object[] { false, true }, true)]
        [InlineData(new object[] { false, false }, false)]
        [InlineData(new object[] { "x", true }, false)]
        public void SingleTrue_shows_when_any_condition_holds_before_a_non_bool(object[] values, bool expected)
        {
            Assert.Equal(expected, new SingleTrueMultiValueConverter().Convert(values, typeof(bool), null, Culture));
        }

        [Fact]
        public void Multi_value_converters_give_false_for_a_non_bool_target_or_no_values()
        {
            // A target type other than bool gives false even when every value is true.
            Assert.Equal(false, new AllTrueMultiValueConverter().Convert(new object[] { true }, typeof(string), null, Culture));
            // A null values array gives false.
            Assert.Equal(false, new SingleTrueMultiValueConverter().Convert(null, typeof(bool), null, Culture));
        }

        /// <summary>
        /// Only a boxed bool true opens the row to Auto height. The string "true", false and null
        /// all give an absolute height of 0.
        /// </summary>
        [Theory]
        [InlineData(true, GridUnitType.Auto, 1)]
        [InlineData(false, GridUnitType.Absolute, 0)]
        [InlineData(null, GridUnitType.Absolute, 0)]
        [InlineData("true", GridUnitType.Absolute, 0)]
        public void BoolToGridLength_collapses_the_row_unless_true(object value, GridUnitType unit, double size)
        {
            var length = (GridLength)new BoolToGridLengthConverter().Convert(value, typeof(GridLength), null, Culture);

            Assert.Equal(unit, length.GridUnitType);
            Assert.Equal(size, length.Value);
        }

        /// <summary>
        /// Boundaries: 9 is the last error level, 10 the first warning, 39 the last warning and 40
        /// the first primary colour.
        /// </summary>
        [Theory]
        [InlineData(0, "error")]
        [InlineData(9, "error")]
        [InlineData(10, "warning")]
        [InlineData(39, "warning")]
        [InlineData(40, "primary")]
        [InlineData(100, "primary")]
        public void Battery_level_colour_warns_below_forty_and_alarms_below_ten(int level, string expected)
        {
            var colors = new[] { ("error", Constants.Colors.csErrorColor), ("warning", Constants.Colors.csWarningColor), ("primary", Constants.Colors.csPrimary) };

            var color = (Color)new BatteryLevelToImageColorConverter().Convert(level, typeof(Color), null, Culture);

            // Maps the returned colour back to its name; a colour missing from the table yields a
            // null name, and the test fails.
            Assert.Equal(expected, Array.Find(colors, c => c.Item2.Equals(color)).Item1);
        }

        /// <summary>
        /// Icon bands: below 10 empty, 10 to 39 quarter, 40 to 59 half, 60 to 89 three-quarters,
        /// and 90 and up full.
        /// </summary>
        [Theory]
        [InlineData(5, "battery-empty.svg")]
        [InlineData(10, "battery-quarter.svg")]
        [InlineData(39, "battery-quarter.svg")]
        [InlineData(40, "battery-half.svg")]
        [InlineData(59, "battery-half.svg")]
        [InlineData(60, "battery-three-quarters.svg")]
        [InlineData(89, "battery-three-quarters.svg")]
        [InlineData(90, "battery-full.svg")]
        [InlineData(100, "battery-full.svg")]
        public void Battery_level_icon_follows_the_charge(int level, string expected)
        {
            // A fresh FakeServices resets the container locator, so the converter resolves this
            // substitute.
            var resources = new FakeServices().Get<IResourcesProvider>();
            // The lookup returns its own argument, so the converter's result is the file name it
            // asked for.
            resources.GetSvgImageFromResources(Arg.Any<string>()).Returns(ci => ci.Arg<string>());

            Assert.Equal(expected, new PercentageValueToImageSourceConverter().Convert(level, typeof(ImageSource), null, Culture));
        }

        /// <summary>
        /// Besides the enum values, the integer 2 and the string "1" are accepted and give the
        /// TagFocus and LotsOfTags names. Tid, 7, "fast" and null give the fixed text instead.
        /// </summary>
        [Theory]
        [InlineData(InventoryCommandMode.Standard, "csScanModeStandard")]
        [InlineData(InventoryCommandMode.LotsOfTags, "csScanModeManyTags")]
        [InlineData(InventoryCommandMode.TagFocus, "csScanModeTagFocus")]
        [InlineData(InventoryCommandMode.InventoryOnly, "csScanModeTagRefresh")]
        [InlineData(2, "csScanModeTagFocus")]
        [InlineData("1", "csScanModeManyTags")]
        [InlineData(InventoryCommandMode.Tid, null)]
        [InlineData(7, null)]
        [InlineData("fast", null)]
        [InlineData(null, null)]
        public void Scan_mode_label_is_the_translated_mode_name(object value, string expectedKey)
        {
            var translation = new FakeServices().Get<ITranslationService>();
            // The T: prefix shows which resource key the converter translated.
            translation.Translate(Arg.Any<string>()).Returns(ci => "T:" + ci.Arg<string>());

            var text = new ScanCommandModeTranslationConverter().Convert(value, typeof(string), null, Culture);

            // Values with no mode name come back as the literal "non translated" rather than as a
            // prefixed key.
            Assert.Equal(expectedKey == null ? "non translated" : "T:" + expectedKey, text);
        }
    }
}
