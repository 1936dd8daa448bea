/*
 * Each test feeds JobsFixture a script of set, do, menu and back lines, runs the host in its own
 * temporary data folder, and checks the printed page headers and property values. The Login and
 * Dashboard scripts are shared with ScanJobsTests, so later jobs also start by logging in and
 * opening the first vendor. Tests in the Jobs collection run one at a time against one server
 * process, so server state carries over between them.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace JaltaLio.Mobile.Tests.Jobs
{
    [Collection(JobsCollection.Name)]
    public class LoginJobsTests
    {
        /// <summary>
        /// Logs in as the demo user; the lines run in order, so Email and Password must be set
        /// before LoginCommand runs.
        /// </summary>
        internal static readonly string[] Login = { "set Email demo@jaltalio.example", "set Password demo123", "do LoginCommand" };

        /// <summary>
        /// Login plus opening the first listed vendor, which ChooseVendor_OpensItsDashboard shows
        /// to be Northwind Apparel.
        /// </summary>
        internal static readonly string[] Dashboard = Login.Append("do OpenVendorCommand Vendors[0]").ToArray();

        private readonly JobsFixture _app;

        public LoginJobsTests(JobsFixture app) => _app = app;

        [Fact]
        public void Start_ShowsTheLoginPage()
        {
            // An empty script still ends with the quit the fixture appends, so the output holds
            // only the start-up screen.
            var output = _app.Run();

            Assert.Contains("=== page LoginPage", output);
            Assert.Contains("LoginCommand", output);
        }

        [Fact]
        public void LogIn_ListsOnlyTheActiveAndTrialVendorsOfTheUser()
        {
            var output = _app.Run(Login);

            Assert.Contains("=== page SelectVendorPage", output);
            Assert.Contains("Name=\"Northwind Apparel\"", output);
            Assert.Contains("Name=\"Expo Outfitters\"", output);
            Assert.DoesNotContain("Closed Traders", output);
        }

        [Fact]
        public void LogInWithAWrongPassword_StaysOnTheLoginPageWithTheServersError()
        {
            var output = _app.Run("set Email demo@jaltalio.example", "set Password wrong", "do LoginCommand");

            Assert.Contains("Invalid username or password", output);
            Assert.DoesNotContain("=== page SelectVendorPage", output);
        }

        [Fact]
        public void ChooseVendor_OpensItsDashboard()
        {
            var output = _app.Run(Login[0], Login[1], Login[2], "do OpenVendorCommand Vendors[0]");

            Assert.Contains("=== page DashboardPage", output);
            Assert.Contains("Title = \"Northwind Apparel\"", output);
        }

        [Fact]
        public void LogOutFromTheMenu_GoesBackToTheLoginPage()
        {
            var output = _app.Run(Login[0], Login[1], Login[2], "do OpenVendorCommand Vendors[0]", "menu", "do LogoutCommand");

            // The last '=== ' header starts the final screen printed, so the checks see where the
            // program ended after logout, not the login page shown at start.
            var last = output.Substring(output.LastIndexOf("=== "));
            Assert.StartsWith("=== page LoginPage", last);
            Assert.Contains("Email = null", last);
        }

        [Fact]
        public void RememberMe_KeepsThePasswordOutOfPreferencesAndLogsInWithTheFingerprintOnTheNextStart()
        {
            var data = Path.Combine(Path.GetTempPath(), "jaltalio-job-" + Guid.NewGuid().ToString("N"));
            try
            {
                // RunOn keeps the data folder, so the second run below starts with the preferences
                // and secure storage written by this one.
                _app.RunOn(data, Login[0], Login[1], "do SelectRememberMeOnDeviceCommand", Login[2], "do OpenVendorCommand Vendors[0]", "menu", "do LogoutCommand");
                // Remember-me must not put the password into preferences.json; SecureStorage
                // writes its values to securestorage.json in the same folder instead.
                Assert.DoesNotContain("demo123", File.ReadAllText(Path.Combine(data, "preferences.json")));

                // The second start gets no login lines, only a one-second wait, so reaching
                // SelectVendorPage shows the stored credentials were used.
                Assert.Contains("=== page SelectVendorPage", _app.RunOn(data, "wait 1"));
            }
            finally
            {
                // RunOn never deletes a folder it is given, so the test removes it here.
                Directory.Delete(data, true);
            }
        }

        [Fact]
        public void SettingShowArchiveTags_AddsArchiveToTheDashboard()
        {
            var output = _app.Run(Login[0], Login[1], Login[2], "do OpenVendorCommand Vendors[0]", "menu", "do SettingsCommand",
                "set ShowArchiveTagsMenu true", "back");

            var dashboard = output.Substring(output.LastIndexOf("=== "));
            Assert.StartsWith("=== page DashboardPage", dashboard);
            Assert.Contains("IsArchiveTagsMenuAvailable = True", dashboard);
        }

        [Fact]
        public void ChooseLocation_ShowsItsInventory()
        {
            var output = _app.Run(Login[0], Login[1], Login[2], "do OpenVendorCommand Vendors[0]", "do OpenItemCommand Inventory",
                "do SetSelectedLocationCommand Locations[0]", "do AcceptLocationCommand");

            // Cuts from the last InventoryPage header so names on earlier screens cannot match;
            // the regex only needs Total to start with a nonzero digit.
            var inventory = output.Substring(output.LastIndexOf("=== page InventoryPage"));
            Assert.Contains("Name = \"Main Street Store\"", inventory);
            Assert.Matches(@"Total = [1-9]", inventory);
        }
    }
}
