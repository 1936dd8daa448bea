/*
 * Exercises the project's reader module against the simulated reader. Each test builds a ReaderRig
 * with a chosen set of tags in the field and connects through ITagReaderManager. It then drives
 * reading through the services the module registers. Commands the module sends pass through the
 * rig's recording bus, so a test can check that a connect or trigger command was issued.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using JaltaLio.Mobile.Application.Core.Enums;
using JaltaLio.Mobile.Application.Core.Enums.Scanning;
using JaltaLio.Mobile.Reader.Enums;
using JaltaLio.Mobile.Reader.Interfaces;
using JaltaLio.Mobile.Reader.Models;
using JaltaLio.Mobile.Reader.Services;
using TechnologySolutions.Rfid.Simulation;
using Xunit;
using static JaltaLio.Mobile.Tests.Reader.ReaderRig;

namespace JaltaLio.Mobile.Tests.Reader
{
    /// <summary>
    /// Joins ReaderCollection, so these tests never run alongside others that touch the simulated
    /// reader.
    /// </summary>
    [Collection(nameof(ReaderCollection))]
    public class ReaderConnectionTests
    {
        [Fact]
        public async Task Connect_ReadsTheReaderAndAnnouncesIt_DisconnectDropsIt()
        {
            // Disposing the rig disconnects the reader, leaving the shared simulated reader free
            // for the next test.
            using var rig = new ReaderRig();

            var manager = await rig.ConnectAsync();

            Assert.Equal(SimulatedReader.Name, manager.ActiveReader.Name);
            Assert.Equal(ReaderType.R1128, manager.ActiveReader.ReaderType);
            Assert.Equal(SimulatedReader.FirmwareVersion, manager.ActiveReader.FirmwareVersion);
            // Connecting copies the reader's battery level into the configuration.
            Assert.Equal(SimulatedReader.BatteryLevel, rig.Configuration.BatteryLevel);
            // The minimum and maximum power are written into the configuration on connect.
            Assert.Equal((10, 29), (rig.Configuration.MinimumPower, rig.Configuration.MaximumPower));
            Assert.Contains(enCommand.ConnectReader, rig.Bus.Sent);

            await manager.DisconnectActiveReader();

            Assert.Null(manager.ActiveReader);
            Assert.Contains(enCommand.DisconnectReader, rig.Bus.Sent);
        }

        [Fact]
        public async Task Initialize_ConnectsToThePairedReaderByItself()
        {
            using var rig = new ReaderRig();
            var manager = rig.Get<ITagReaderManager>();
            // TrySetResult keeps only the first reader announced; later ActiveReaderChanged events
            // are ignored.
            var connected = new TaskCompletionSource<ReaderInfo>();
            manager.ActiveReaderChanged += (s, reader) => connected.TrySetResult(reader);

            // There is no explicit Connect call: Initialize alone must find and connect the
            // reader.
            rig.Get<ReaderInitializer>().Initialize();

            // WaitAsync fails with a timeout after 10 seconds if no reader is ever announced.
            Assert.Equal(SimulatedReader.Name, (await connected.Task.WaitAsync(TimeSpan.FromSeconds(10))).Name);
        }

        /// <summary>
        /// Buzzer and vibrate are set to opposite values, so a swap between the two would fail the
        /// read-back.
        /// </summary>
        [Theory]
        [InlineData(true, false)]
        [InlineData(false, true)]
        public async Task ReaderSettings_WrittenToTheReader_AreReadBack(bool autoReconnect, bool buzzer)
        {
            using var rig = new ReaderRig();
            await rig.ConnectAsync();
            var settings = rig.Get<IReaderSettingsManager>();

            await settings.UpdateIsAutoReconnect(autoReconnect);
            await settings.UpdateBuzzerAndVibrate(buzzer, !buzzer);

            Assert.Equal(autoReconnect, (await settings.GetSleepSettings()).IsAutoReconnectEnabled);
            var alert = await settings.GetAlertSettings();
            Assert.Equal((buzzer, !buzzer), (alert.IsBuzzerEnabled, alert.IsVibrateEnabled));
        }

        [Theory]
        [InlineData(InventoryCommandMode.Standard)]
        [InlineData(InventoryCommandMode.LotsOfTags)]
        [InlineData(InventoryCommandMode.TagFocus)]
        [InlineData(InventoryCommandMode.InventoryOnly)]
        public async Task TriggerInventory_SendsEachTagInTheFieldToTheReadingService_UntilStopped(InventoryCommandMode mode)
        {
            // One GS1 EPC and one non-GS1 EPC: both must reach the reading service.
            using var rig = new ReaderRig(Tag(ProductA1), Tag(NonGs1));
            await rig.ConnectAsync();
            var reading = rig.Get<IReaderEpcReadingService>();
            var epcs = new List<string>();
            reading.EpcReceived += (s, e) => epcs.Add(e.EPC);

            // Scanning is armed before the trigger press. The second press, after StopScanEpcs,
            // must add nothing, so the list holds exactly the two tags.
            await reading.StartScanEpcs(mode);
            SimulatedReader.PressTrigger();
            SimulatedReader.ReleaseTrigger();
            await reading.StopScanEpcs();
            SimulatedReader.PressTrigger();
            SimulatedReader.ReleaseTrigger();

            // The order of the reads matches the order of the tags in the field.
            Assert.Equal(new[] { ProductA1, NonGs1 }, epcs);
            Assert.Contains(enCommand.TriggerPress, rig.Bus.Sent);
        }

        [Fact]
        public async Task TidReading_SendsEachEpcWithItsTid()
        {
            using var rig = new ReaderRig(Tag(ProductA1, "E2801160200074CF085609A1"), Tag(NonGs1, "E2003412013CF30010A4B7C3"));
            await rig.ConnectAsync();
            var reading = rig.Get<IReaderEpcReadingService>();
            var reads = new List<(string, string)>();
            reading.EpcReceived += (s, e) => reads.Add((e.EPC, e.Tid));
            // TID reading is enabled before the scan starts in Tid mode.
            rig.Configuration.IsTidReadable = true;

            await reading.StartScanEpcs(InventoryCommandMode.Tid);
            SimulatedReader.PressTrigger();
            SimulatedReader.ReleaseTrigger();

            // Each EPC arrives paired with its own TID.
            Assert.Equal(new[] { (ProductA1, "E2801160200074CF085609A1"), (NonGs1, "E2003412013CF30010A4B7C3") }, reads);
        }

        [Fact]
        public async Task ReadTidByEpc_ReadsOnlyTheTagWithThatEpc()
        {
            using var rig = new ReaderRig(Tag(ProductA1, "E2801160200074CF085609A1"), Tag(NonGs1, "E2003412013CF30010A4B7C3"));
            await rig.ConnectAsync();
            var reading = rig.Get<IReaderEpcReadingService>();
            var reads = new List<(string, string)>();
            reading.EpcReceived += (s, e) => reads.Add((e.EPC, e.Tid));

            // Both tags are in the field, but only the one whose EPC was requested is reported.
            await reading.ReadTidByEpcAsync(NonGs1);

            Assert.Equal(new[] { (NonGs1, "E2003412013CF30010A4B7C3") }, reads);
        }

        [Fact]
        public async Task SoftwareSinglePress_ReadsTheField_AbortReleasesIt()
        {
            using var rig = new ReaderRig(Tag(ProductA1));
            await rig.ConnectAsync();
            var reading = rig.Get<IReaderEpcReadingService>();
            var epcs = new List<string>();
            reading.EpcReceived += (s, e) => epcs.Add(e.EPC);
            await reading.StartScanEpcs(InventoryCommandMode.Standard);
            var singlePress = rig.Get<IReaderTriggerSoftwareSinglePressManager>();

            // Starting a software single press holds the simulated trigger down until
            // StopProgramSinglePress releases it.
            await singlePress.StartProgramSinglePress(false);
            Assert.True(SimulatedReader.IsTriggerPressed);
            await singlePress.StopProgramSinglePress();

            Assert.False(SimulatedReader.IsTriggerPressed);
            // The tag is reported once for the whole press.
            Assert.Equal(new[] { ProductA1 }, epcs);
        }
    }
}
