/*
 * Drives the app through the shared JobsFixture with text scripts of "do", "set", "wait",
 * "trigger" and "back" lines, then checks the printed output for each order job. A script is built
 * by joining string arrays: LoginJobsTests.Dashboard, the CreateTransferOrder prefix, and the
 * ScanAndSave tail. RunWithTagsInField also places the EPCs that Tags builds in the reader field.
 * Last then cuts the final dump of a detail page out of the output so that the assertions only see
 * that page. Server state is shared across the collection, so new transfer orders get random
 * names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JaltaLio.Common;
using Xunit;

namespace JaltaLio.Mobile.Tests.Jobs
{
    /// <summary>
    /// The order jobs, each on an order of its own: the seeded sale SO-1001 (shipped from Main Street Store), transfer TO-2001
    /// (received at Main Street Store) and purchase PO-3001 (received at North Warehouse); new transfer orders go from North
    /// Warehouse to the Delivery Van, so they never show in those three lists.
    /// </summary>
    [Collection(JobsCollection.Name)]
    public class OrdersJobsTests
    {
        /// <summary>
        /// Script tail used after OpenVerifyOrderCommand. It waits, then holds the trigger across
        /// one wait step so the tags in the field are read, then saves the verification.
        /// </summary>
        private static readonly string[] ScanAndSave = { "wait 5", "trigger press", "wait 1", "trigger release", "do SaveCommand" };

        /// <summary>
        /// Shared by every test of the collection, so anything one test saves on the server is seen
        /// by the others.
        /// </summary>
        private readonly JobsFixture _app;

        public OrdersJobsTests(JobsFixture app) => _app = app;

        [Fact]
        public void CreateTransferOrder_SavesItAsNewWithItsDestinationAndProduct()
        {
            // The first six hex characters of a new GUID give a name such as "TO-3f9a1c". Each run
            // can then find its own order among those left by earlier runs.
            var name = "TO-" + Guid.NewGuid().ToString("N").Substring(0, 6);

            // After the save, the run answers No and opens the first order of the list. The
            // detail-page assertions below expect that entry to be the new order.
            var output = _app.Run(CreateTransferOrder(name).Concat(new[] { "do SaveCommand", "do NoCommand", "do OpenOrderDetailPageCommand OrderItems[0]" }).ToArray());

            // The creation message carries the random name, which ties it to this run.
            Assert.Contains($"Order has been created {name}", output);
            // Only the last dump of the detail page is checked, so earlier screens that show the
            // same fields cannot satisfy the assertions.
            var order = Last(output, "=== page TransferOrdersDetailPage");
            Assert.Contains($"OrderName = \"{name}\"", order);
            Assert.Contains("OrderDestinationLocationTitle = \"Delivery Van\"", order);
            Assert.Contains("FullTitle=\"Denim Jacket Blue L\"", order);
            // The status icon file name is how the page shows that the order is new and approved.
            Assert.Contains("status_new_approved.svg", order);
        }

        [Fact]
        public void ShipTransferOrder_VerifiesItsTagsAndMarksItShipped()
        {
            var name = "TO-" + Guid.NewGuid().ToString("N").Substring(0, 6);

            // Two serials of company prefix 0361234, item 77 are in the field, and the order is
            // created with the "Scarf" search result. The script verifies, saves, saves again, and
            // confirms with Yes before reopening the first order.
            var output = _app.RunWithTagsInField(Tags("0361234", 77, 2), CreateTransferOrder(name, "Scarf")
                .Concat(new[] { "do OpenVerifyOrderCommand" }).Concat(ScanAndSave)
                .Concat(new[] { "do SaveCommand", "do YesCommand", "do OpenOrderDetailPageCommand OrderItems[0]" }).ToArray());

            // The text is matched as the app prints it, including its capitals.
            Assert.Contains("All items are verified and the order Is marked As shipping QC", output);
            var order = Last(output, "=== page TransferOrdersDetailPage");
            Assert.Contains($"OrderName = \"{name}\"", order);
            // The count is read from the detail page of the reopened order, not from the verify
            // screen.
            Assert.Contains("OriginVerifiedCount = 1", order);
            Assert.Contains("Resources.shipped.svg", order);
        }

        [Fact]
        public void ReceiveTransferOrder_VerifiesItsTagsAndCompletesIt()
        {
            // Receiving list at Locations[0], the Main Street Store, where TO-2001 is received.
            // Serials 6 and 7 of 0614141/12345 are put in the field for its verification.
            var output = _app.RunWithTagsInField(Tags("0614141", 12345, 6, 7), LoginJobsTests.Dashboard.Concat(new[]
            {
                "do OpenItemCommand TransferOrdersReceiving", "do SetSelectedLocationCommand Locations[0]", "do AcceptLocationCommand",
                "do OpenOrderDetailPageCommand OrderItems[0]", "do OpenVerifyOrderCommand"
            }).Concat(ScanAndSave).Concat(new[] { "do YesCommand", "do OpenOrderDetailPageCommand OrderItems[0]" }).ToArray());

            // The completion message names the seeded order, so no random name is needed here.
            Assert.Contains("Order marked As completed TO-2001", output);
            var order = Last(output, "=== page TransferOrdersDetailPage");
            Assert.Contains("OrderName = \"TO-2001\"", order);
            // The two tags placed in the field give a destination-verified count of 2.
            Assert.Contains("DestinationVerifiedCount = 2", order);
            Assert.Contains("Resources.completed.svg", order);
        }

        [Fact]
        public void VerifyPurchaseOrder_ReceivesItsTagsAndCompletesIt()
        {
            // The same receiving list, but at Locations[1] (North Warehouse), brings up purchase
            // order PO-3001. It is verified against three serials, 101 to 103.
            var output = _app.RunWithTagsInField(Tags("0614141", 12346, 101, 102, 103), LoginJobsTests.Dashboard.Concat(new[]
            {
                "do OpenItemCommand TransferOrdersReceiving", "do SetSelectedLocationCommand Locations[1]", "do AcceptLocationCommand",
                "do OpenOrderDetailPageCommand OrderItems[0]", "do OpenVerifyOrderCommand"
            }).Concat(ScanAndSave).Concat(new[] { "do YesCommand", "do OpenOrderDetailPageCommand OrderItems[0]" }).ToArray());

            // Purchase orders open their own detail page, and their status is checked by its title
            // text rather than by an icon file.
            var order = Last(output, "=== page PurchaseOrderDetailPage");
            Assert.Contains("OrderName = \"PO-3001\"", order);
            // One verified tag is counted for each of the three serials in the field.
            Assert.Contains("DestinationVerifiedCount = 3", order);
            Assert.Contains("Title = \"Status completed\"", order);
        }

        [Fact]
        public void VerifySaleOrder_VerifiesItsTagsAndCompletesIt()
        {
            // Shipping list at Locations[0] gives sale order SO-1001, verified against serials 1
            // and 2 of 0614141/12345.
            var output = _app.RunWithTagsInField(Tags("0614141", 12345, 1, 2), LoginJobsTests.Dashboard.Concat(new[]
            {
                "do OpenItemCommand TransferOrdersShipping", "do SetSelectedLocationCommand Locations[0]", "do AcceptLocationCommand",
                "do OpenOrderDetailPageCommand OrderItems[0]", "do OpenVerifyOrderCommand"
            }).Concat(ScanAndSave).Concat(new[] { "do YesCommand", "do OpenOrderDetailPageCommand OrderItems[0]" }).ToArray());

            // Checked on the whole output, since the progress line is printed on the verify screen
            // and not on the detail page.
            Assert.Contains("Verified: 2 / 2", output);
            var order = Last(output, "=== page SaleOrdersDetailPage");
            Assert.Contains("OrderName = \"SO-1001\"", order);
            // Sale orders are shipped, so the verification counts at the origin rather than at the
            // destination.
            Assert.Contains("OriginVerifiedCount = 2", order);
            Assert.Contains("Title = \"Status completed\"", order);
        }

        /// <summary>Ship list of North Warehouse (with creating allowed in the settings), a new order to the Delivery Van with one product.</summary>
        private static IEnumerable<string> CreateTransferOrder(string name, string product = "Denim") => LoginJobsTests.Dashboard.Concat(new[]
        {
            "do OpenItemCommand Settings", "set AllowCreatingTransferOrders true", "back",
            "do OpenItemCommand TransferOrdersShipping", "do SetSelectedLocationCommand Locations[1]", "do AcceptLocationCommand",
            "do OpenOrderCreatePageCommand", "do OpenDestinaltionSelectionPopUpCommand", "do SetSelectedLocationCommand Locations[2]", "do AcceptLocationCommand",
            $"set OrderEditableName {name}", "do OpenSelectProductsPageCommand", $"set SearchText {product}", "do SearchCommand", "do SelectProductCommand Products[0]"
        });

        /// <summary>The SGTIN-96 EPCs of one product's serials.</summary>
        private static string[] Tags(string companyPrefix, long itemReference, params long[] serials) =>
            serials.Select(s => Sgtin96.GetHexString(companyPrefix, itemReference, s)).ToArray();

        /// <summary>
        /// Finds the last occurrence of the header and fails the test if it never appears. It
        /// returns text up to the next echoed script line ("\n&gt; ") or to the end of the output.
        /// For "=== page X\nA = 1\n&gt; do Y", it gives "=== page X\nA = 1". It cuts at the next
        /// script line, not at the next header, so later screens printed by the same command are
        /// included.
        /// </summary>
        private static string Last(string output, string screen)
        {
            var at = output.LastIndexOf(screen, StringComparison.Ordinal);
            Assert.True(at >= 0, $"'{screen}' never shown");
            var end = output.IndexOf("\n> ", at, StringComparison.Ordinal);
            return end < 0 ? output.Substring(at) : output.Substring(at, end - at);
        }
    }
}
