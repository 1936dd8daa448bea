/*
 * The scan-area jobs drive the host through RFID workflows and check the screens it prints. Each
 * test builds one script from LoginJobsTests.Dashboard or Login plus its own lines and runs it
 * through JobsFixture, sometimes with a chosen set of tags in the simulated field. The single
 * output string is then sliced by three helpers: After takes what one script line printed, Screen
 * narrows that to the last block of one page or popup, and Count reads the last value of a named
 * property. Server state persists across tests, so counts are compared before and after within a
 * run.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using JaltaLio.Common;
using Xunit;

namespace JaltaLio.Mobile.Tests.Jobs
{
    /// <summary>
    /// The scan-area jobs. The default reader field holds Classic Tee 6, 7 and 20, Denim Jacket 4 and one foreign EPC. Server
    /// state is shared with the other job tests, so inventory figures are compared within a run; the archive job archives the
    /// Main Street Store's Wool Scarf 1, which no other job test uses.
    /// </summary>
    [Collection(JobsCollection.Name)]
    public class ScanJobsTests
    {
        /// <summary>
        /// A two-second wait, then one trigger press and release; tests read the scan's totals from
        /// what follows 'trigger release'.
        /// </summary>
        private static readonly string[] Scan = { "wait 2", "trigger press", "trigger release" };

        /// <summary>
        /// Finishes and uploads the session, confirms the prompt, waits and goes back; this 'wait
        /// 2' is the second one in a script that also uses Scan.
        /// </summary>
        private static readonly string[] Upload = { "do FinishScanSessionCommand", "do UploadScanSessionCommand", "do YesCommand", "wait 2", "back" };

        private readonly JobsFixture _app;

        public ScanJobsTests(JobsFixture app) => _app = app;

        [Fact]
        public void ScanAndUpload_AddsTheNewTagsToTheLocationsInventory()
        {
            // Opens the second location's inventory first to record its total, then scans into
            // AddToInventory, uploads, and opens Inventory again for the new total.
            var output = _app.Run(LoginJobsTests.Dashboard.Concat(new[]
                {
                    "do OpenItemCommand Inventory", "do SetSelectedLocationCommand Locations[1]", "do AcceptLocationCommand", "back",
                    "do OpenItemCommand AddToInventory"
                }).Concat(Scan).Concat(Upload).Append("do OpenItemCommand Inventory").ToArray());

            var before = Count(After(output, "do AcceptLocationCommand"), "Total");
            var scanned = After(output, "trigger release");
            // TotalCount is 4 of the five tags the class summary lists in the default field; the
            // raw-read job counts all 5.
            Assert.Equal(4, Count(scanned, "TotalCount"));
            Assert.Contains("Message = \"Ask upload scan session tags Add\"", After(output, "do UploadScanSessionCommand"));
            // nth: 1 skips Scan's 'wait 2' and reads the one inside Upload, where the page must be
            // empty after the upload.
            Assert.Equal(0, Count(Screen(After(output, "wait 2", nth: 1), "=== page AddToInventoryPage"), "TotalCount"));
            var after = Screen(After(output, "do OpenItemCommand Inventory", true), "=== page InventoryPage");
            // Only tags counted as New or Archived are expected to add to the location: with
            // before 10, New 2 and Archived 1, Total must now be 13.
            Assert.Equal(before + Count(scanned, "New") + Count(scanned, "Archived"), Count(after, "Total"));
        }

        [Fact]
        public void PostponeAScan_KeepsItInTheSavedSessionsToContinueLater()
        {
            var output = _app.Run(LoginJobsTests.Dashboard.Concat(new[] { "do OpenItemCommand AddToInventory", "do SetSelectedLocationCommand Locations[1]" })
                .Concat(Scan).Concat(new[]
                {
                    "do AskPostponeScanSessionCommand", "do YesCommand", "shelf check", "do GoToSavedSessionsCommand",
                    "do ContinueSessionCommand Sessions[0]"
                }).ToArray());

            Assert.Equal(4, Count(After(output, "trigger release"), "TotalCount"));
            // The bare 'shelf check' line is the comment text later seen on the saved session;
            // once the scan is postponed the page's count must be back to 0.
            Assert.Equal(0, Count(Screen(After(output, "shelf check"), "=== page AddToInventoryPage"), "TotalCount"));
            var saved = Screen(After(output, "do GoToSavedSessionsCommand"), "=== page SavedScanPage");
            Assert.Contains("Sessions = [1]", saved);
            Assert.Contains("Comment=\"shelf check\"", saved);
            Assert.Contains("LocationId=102", saved);
            // Continuing the saved session must bring back all four counted tags.
            Assert.Equal(4, Count(Screen(After(output, "do ContinueSessionCommand Sessions[0]"), "=== page AddToInventoryPage"), "TotalCount"));
        }

        [Fact]
        public void InventoryAudit_MakesTheVerifiedTagsOfTheLocationAbsent()
        {
            // Mode Verified is set on the inventory before and after the audit; the audit runs on
            // AddToInventory after a two-second wait, with no trigger pull.
            var output = _app.Run(LoginJobsTests.Dashboard.Concat(new[]
            {
                "do OpenItemCommand Inventory", "do SetSelectedLocationCommand Locations[0]", "do AcceptLocationCommand", "set Mode Verified", "back",
                "do OpenItemCommand AddToInventory", "wait 2", "do AskAuditCommand", "do ExecuteAuditCommand", "back",
                "do OpenItemCommand Inventory", "set Mode Verified"
            }).ToArray());

            // Without last or nth this is the first 'set Mode Verified', so it gives the verified
            // total before the audit.
            var verified = Count(After(output, "set Mode Verified"), "Total");
            // The only 'wait 2' here is on AddToInventoryPage before the audit, giving the absent
            // count before it.
            var absent = Count(After(output, "wait 2"), "Absent");
            Assert.Contains("Location = \"Main Street Store Business\"", Screen(After(output, "do AskAuditCommand"), "=== popup InventoryAuditPopup"));
            // The audit must move exactly the previously verified tags into Absent: 3 absent and 5
            // verified must give 8.
            Assert.Equal(absent + verified, Count(Screen(After(output, "do ExecuteAuditCommand"), "=== page AddToInventoryPage"), "Absent"));
            // last: true picks the 'set Mode Verified' after the audit, where no verified tags may
            // remain.
            Assert.Equal(0, Count(Screen(After(output, "set Mode Verified", true), "=== page InventoryPage"), "Total"));
        }

        [Fact]
        public void ArchiveTags_TakesTheScannedTagsOutOfTheLocationsStock()
        {
            // The field holds one tag, serial 1 built by Sgtin96.GetHexString with the same
            // arguments the write jobs check against; the class summary names it Main Street
            // Store's Wool Scarf 1.
            var output = _app.RunWithTagsInField(new[] { Sgtin96.GetHexString("0361234", 77, 1) }, LoginJobsTests.Dashboard.Concat(new[]
                {
                    "do OpenItemCommand Inventory", "do SetSelectedLocationCommand Locations[0]", "do AcceptLocationCommand", "back",
                    "do OpenItemCommand Settings", "set ShowArchiveTagsMenu true", "back", "do OpenItemCommand ArchiveTags"
                }).Concat(Scan).Concat(Upload).Append("do OpenItemCommand Inventory").ToArray());

            var before = Count(After(output, "do AcceptLocationCommand"), "Total");
            // nth: 1 is the second 'back', leaving Settings, where the dashboard must now offer
            // ArchiveTags.
            Assert.Contains("IsArchiveTagsMenuAvailable = True", After(output, "back", nth: 1));
            var scanned = Screen(After(output, "trigger release"), "=== page ArchiveTagsPage");
            Assert.Equal(1, Count(scanned, "TotalCount"));
            // On this page finishing the session leads to ArchiveUploadDetailsPage, from which
            // Upload's remaining lines continue.
            Assert.Contains("=== page ArchiveUploadDetailsPage", After(output, "do FinishScanSessionCommand"));
            var after = Screen(After(output, "do OpenItemCommand Inventory", true), "=== page InventoryPage");
            // Found and Reverified tags must both leave stock: before 12, Found 1, Reverified 0
            // must give 11.
            Assert.Equal(before - Count(scanned, "Found") - Count(scanned, "Reverified"), Count(after, "Total"));
        }

        [Fact]
        public void ReadRawEpcs_ListsEachTagInTheFieldOnce()
        {
            // The trigger is held for a second here; ClearCommand afterwards must empty the list.
            var output = _app.Run(LoginJobsTests.Dashboard.Concat(new[] { "do OpenItemCommand RawTags", "trigger press", "wait 1", "trigger release", "do ClearCommand" }).ToArray());

            var read = Screen(After(output, "trigger release"), "=== page RawTagsPage");
            // Five is every tag in the default field, the foreign EPC included, each counted once
            // however often it is read.
            Assert.Equal(5, Count(read, "UniqueCount"));
            Assert.Contains("Model=\"3034257BF40C0E4000000006\"", read);
            Assert.Contains("Model=\"E20000172211010118905449\"", read);
            Assert.Equal(0, Count(After(output, "do ClearCommand"), "UniqueCount"));
        }

        [Fact]
        public void SeekATag_ShowsHowNearItIsWhileTheTriggerIsHeld()
        {
            var output = _app.Run(LoginJobsTests.Dashboard.Concat(new[]
            {
                "do OpenItemCommand SearchSeek", "do SearchCommand Tee", "set Selected Products[0]", "do BeginSearchCommand", "trigger press", "trigger release"
            }).ToArray());

            Assert.Contains("Name = \"Classic Tee\"", Screen(After(output, "do BeginSearchCommand"), "=== page SearchProductPage"));
            // NearnessPercent must be positive while the trigger is held and back to 0 once it is
            // released.
            Assert.True(Count(After(output, "trigger press"), "NearnessPercent") > 0);
            Assert.Equal(0, Count(After(output, "trigger release"), "NearnessPercent"));
        }

        [Fact]
        public void WriteATag_EncodesANewSerialOfTheProductOnTheTag()
        {
            // The field holds one tag, so after writing it is the only tag RawTags can see.
            var output = _app.RunWithTagsInField(new[] { "E2000017221101011890AAAA" }, LoginJobsTests.Dashboard.Concat(new[]
            {
                "do OpenItemCommand WriteTags", "do NavigateToSingleTagEncoding", "do SetSelectedLocationCommand Locations[1]", "do AcceptLocationCommand",
                "do SearchCommand Scarf", "set Selected Products[0]", "1", "do WriteTagCommand", "Finish",
                "do OpenItemCommand RawTags", "trigger press", "trigger release"
            }).ToArray());

            // Captures the EPC and serial of the row shown as Saved; re-encoding that serial with
            // Sgtin96 must give the same hex.
            var written = Regex.Match(After(output, "do WriteTagCommand"), @"Epc=""(\w+)"", SerialNumber=(\d+), State=Saved");
            Assert.True(written.Success, "no saved tag shown");
            Assert.Equal(Sgtin96.GetHexString("0361234", 77, long.Parse(written.Groups[2].Value)), written.Groups[1].Value);
            Assert.Contains("=== page DashboardPage", After(output, "Finish"));
            var read = Screen(After(output, "trigger release"), "=== page RawTagsPage");
            Assert.Contains("RawEpcs = [1]", read);
            Assert.Contains($"Model=\"{written.Groups[1].Value}\"", read);
        }

        [Fact]
        public void BulkEncode_WritesTheProductOnTheTagsWithoutAKnownProduct()
        {
            var output = _app.Run(LoginJobsTests.Dashboard.Concat(new[]
            {
                "do OpenItemCommand WriteTags", "do NavigateToBulkEncoding", "wait 2", "do SetSelectedLocationCommand Locations[1]", "do AcceptLocationCommand",
                "set SearchInput Scarf", "do SearchProductsCommand", "do SelectProductCommand ProductsBySearch[0]", "trigger press", "trigger release",
                "do StartBulkEncodingCommand", "wait 2", "do NoCommand", "do OpenItemCommand RawTags", "trigger press", "trigger release"
            }).ToArray());

            var read = After(output, "trigger release");
            // Five tags are read but only one is available to encode.
            Assert.Equal(5, Count(read, "ReadTags"));
            Assert.Equal(1, Count(read, "AvailableToEncodeTags"));
            // last: true takes the 'wait 2' after StartBulkEncodingCommand, where the result popup
            // appears.
            var encoded = Screen(After(output, "wait 2", true), "=== popup WarningPopUp");
            Assert.Contains("1 Tags have been encoded", encoded);
            Assert.Contains("PreTitle = \"Wool Scarf Accessories\"", encoded);
            // The serial is the digits between 'SN: ' and the dash in the popup message; it is
            // re-encoded below to find the tag in the raw read.
            var serial = long.Parse(Regex.Match(encoded, @"Message = ""SN: (\d+)-").Groups[1].Value);
            Assert.Contains("=== page DashboardPage", After(output, "do NoCommand"));
            var raw = Screen(After(output, "trigger release", true), "=== page RawTagsPage");
            // Still five tags, but the EPC the raw-read job lists is gone and the newly encoded
            // one is there instead.
            Assert.Equal(5, Count(raw, "UniqueCount"));
            Assert.Contains($"Model=\"{Sgtin96.GetHexString("0361234", 77, serial)}\"", raw);
            Assert.DoesNotContain("E20000172211010118905449", raw);
        }

        [Fact]
        public void BulkEncode_StoppedWithBackAndStartedAgain_EncodesTheTag()
        {
            var output = _app.Run(LoginJobsTests.Dashboard.Concat(new[]
            {
                "do OpenItemCommand WriteTags", "do NavigateToBulkEncoding", "wait 2", "do SetSelectedLocationCommand Locations[1]", "do AcceptLocationCommand",
                "set SearchInput Scarf", "do SearchProductsCommand", "do SelectProductCommand ProductsBySearch[0]", "trigger press", "trigger release",
                "do StartBulkEncodingCommand", "back", "do StartBulkEncodingCommand", "wait 2"
            }).ToArray());

            // Stopping with back must not block the second start: after its wait the one-tag
            // result must show.
            Assert.Contains("1 Tags have been encoded", After(output, "wait 2", true));
        }

        [Fact]
        public void BulkEncode_ScrollingToTheEndOfTheProductSearch_AddsTheNextPage()
        {
            // Opening the second vendor shows the mode-selector popup, as
            // RoadShowMode_OpensTheLocationSearch checks; Store is chosen and the popup closed
            // with back.
            var output = _app.Run(LoginJobsTests.Login.Concat(new[]
            {
                "do OpenVendorCommand Vendors[1]", "do LocationSelectModeCommand Store", "back", "do OpenItemCommand WriteTags",
                "do NavigateToBulkEncoding", "wait 2", "do SetSelectedLocationCommand Locations[0]", "do AcceptLocationCommand",
                "set SearchInput Kit", "do SearchProductsCommand", "do RemainingItemsThresholdReachedCommand"
            }).ToArray());

            // The search first lists 20 products; reaching the end of the list must append the
            // next page, here bringing it to 21.
            Assert.Contains("ProductsBySearch = [20]", After(output, "do SearchProductsCommand"));
            Assert.Contains("ProductsBySearch = [21]", After(output, "do RemainingItemsThresholdReachedCommand"));
        }

        [Fact]
        public void ReaderConnection_ShowsTheReaderAndKeepsItsSettings()
        {
            var output = _app.Run(LoginJobsTests.Dashboard.Concat(new[]
            {
                "do OpenItemCommand Connection", "do SettingsCommand", "set IsBuzzerEnabled false", "back", "do SettingsCommand"
            }).ToArray());

            var connection = Screen(After(output, "do OpenItemCommand Connection"), "=== page ConnectionDetailPage");
            Assert.Contains("BatteryLevel=87, ConnectionStatus=Connected, FirmwareVersion=\"2.4.1\"", connection);
            var settings = Screen(After(output, "do SettingsCommand"), "=== page ReaderSettingsPage");
            Assert.Contains("SerialNumber = \"1128-000123\"", settings);
            Assert.Contains("IsBuzzerEnabled = True", settings);
            // last: true reads the reopened settings page, so the buzzer change made on the first
            // visit must have been kept.
            Assert.Contains("IsBuzzerEnabled = False", Screen(After(output, "do SettingsCommand", true), "=== page ReaderSettingsPage"));
        }

        [Fact]
        public void ProductsSync_KeepsTheVendorsCatalogueOnTheDevice()
        {
            var output = _app.Run(LoginJobsTests.Dashboard.Concat(new[]
            {
                "do OpenItemCommand Settings", "do ProductsReloadCommand", "back", "do OpenItemCommand TestProducts", "do LocalDbCommand", "n", "ok"
            }).ToArray());

            // After the reload the settings page reports six products, the same six the
            // local-database check below expects.
            Assert.Equal(6, Count(Screen(After(output, "do ProductsReloadCommand"), "=== page SettingsPage"), "ProductsCount"));
            // After the 'n' line an alert titled Test must report Local-6, the count held on the
            // device.
            Assert.Contains("--- alert \"Test\": Local-6", After(output, "n"));
        }

        [Fact]
        public void RoadShowMode_OpensTheLocationSearch()
        {
            var output = _app.Run(LoginJobsTests.Login.Concat(new[]
            {
                "do OpenVendorCommand Vendors[1]", "do LocationSelectModeCommand RoadShow", "back", "do SearchCommand Booth", "wait 1"
            }).ToArray());

            Assert.Contains("=== popup RoadModeSelectorControl", After(output, "do OpenVendorCommand Vendors[1]"));
            var search = Screen(After(output, "back"), "=== page RoadShowSearchPage");
            Assert.Contains("Title = \"Location\"", search);
            // Matching 'xception' catches both Exception and exception anywhere in the output from
            // the search line onward.
            Assert.DoesNotContain("xception", output.Substring(output.IndexOf("> do SearchCommand Booth", StringComparison.Ordinal)));
        }

        [Fact]
        public void TuneScanParameters_ShowInTheReadersNextInventoryCommand()
        {
            var output = _app.Run(LoginJobsTests.Dashboard.Concat(new[]
            {
                "do OpenItemCommand Settings", "set ShowArchiveTagsMenu true", "back", "do OpenItemCommand ArchiveTags",
                "do SetSelectedLocationCommand Locations[0]", "wait 2", "press ctrBorderedImageButtonSettings",
                "do SelectScanModeCommand ScanModes[0]", "do SelectSessionCommand Sessions[2]", "ok", "do ApplyCommand",
                "press ctrBorderedButtonDensitySessionMode", "value ctrSlider 18", "wait 1"
            }).ToArray());

            Assert.Contains("=== popup ScanReaderSettingsPopUp", After(output, "press ctrBorderedImageButtonSettings"));
            // Each change must show in the reader command echoed in the output: the session choice
            // gives '-qs s2', the density button '-qs s3', and after the slider is set to 18 the
            // next inventory command carries both.
            Assert.Contains("-qs s2\n", After(output, "do ApplyCommand"));
            Assert.Contains("-qs s3\n", After(output, "press ctrBorderedButtonDensitySessionMode"));
            Assert.Contains("CS: .iv -x -n -p -o 18 -qs s3\n", After(output, "wait 1"));
        }

        [Fact]
        public void ChangeVendor_ScanRecognisesTheNewVendorsTags()
        {
            // Two tags built with other Sgtin96 arguments than the first vendor's; after switching
            // vendors both must be Found and none Unknown.
            var output = _app.RunWithTagsInField(new[] { Sgtin96.GetHexString("088555501", 42, 1), Sgtin96.GetHexString("088555501", 43, 1) },
                LoginJobsTests.Dashboard.Concat(new[]
                {
                    "do ChangeVendorCommand", "do OpenVendorCommand Vendors[1]", "do LocationSelectModeCommand Store", "back",
                    "do OpenItemCommand AddToInventory", "do SetSelectedLocationCommand Locations[0]"
                }).Concat(Scan).ToArray());

            var scanned = Screen(After(output, "trigger release"), "=== page AddToInventoryPage");
            Assert.Equal(2, Count(scanned, "Found"));
            Assert.Equal(0, Count(scanned, "Unknown"));
        }

        /// <summary>What the program printed after the script line (the first or last time it was given; or the nth time).</summary>
        private static string After(string output, string line, bool last = false, int nth = 0)
        {
            // Script lines are echoed as '> ' plus the line and a newline, so the whole line must
            // match, not just its start.
            var key = "> " + line + "\n";
            var at = last ? output.LastIndexOf(key, StringComparison.Ordinal) : output.IndexOf(key, StringComparison.Ordinal);
            // nth: 1 skips the first echo and returns the second, as the tests do for 'wait 2' and
            // 'back'.
            for (var i = 0; i < nth && at >= 0; i++)
            {
                at = output.IndexOf(key, at + key.Length, StringComparison.Ordinal);
            }

            // A line never echoed fails the test here instead of slicing from index -1.
            Assert.True(at >= 0, $"'{line}' never run");
            at += key.Length;
            // The slice ends at the next echoed line, so it holds only what this line printed; the
            // last line runs to the end.
            var end = output.IndexOf("\n> ", at, StringComparison.Ordinal);
            return end < 0 ? output.Substring(at) : output.Substring(at, end - at);
        }

        /// <summary>The last screen of that page or popup in the text.</summary>
        private static string Screen(string text, string header)
        {
            // A line can print the same page several times, so the last one is taken, the screen
            // shown when the next line ran.
            var at = text.LastIndexOf(header, StringComparison.Ordinal);
            Assert.True(at >= 0, $"'{header}' not shown in:\n{text}");
            // Ends at the next '=== ' header so a following popup or page is not included.
            var end = text.IndexOf("\n=== ", at, StringComparison.Ordinal);
            return end < 0 ? text.Substring(at) : text.Substring(at, end - at);
        }

        /// <summary>The last value of the counter in the text.</summary>
        private static int Count(string text, string name)
        {
            // Multiline anchors ^ to each line, and the name must be followed by ' = ', so Total
            // does not match TotalCount; the last match is what the page showed last.
            var match = Regex.Matches(text, $@"^\s*{name} = (\d+)", RegexOptions.Multiline).LastOrDefault();
            Assert.True(match != null, $"'{name}' not shown in:\n{text}");
            return int.Parse(match.Groups[1].Value);
        }
    }
}
