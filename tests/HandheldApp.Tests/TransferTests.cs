/*
 * Covers transfers in and out, which are PurchaseOrder rows whose lines live in PurchaseOrderLine.
 * They use pages parallel to the purchase order ones: selection, details, an item page for
 * scanning or editing, and a receive or issue page. The seeded transfers are TI-2001 (Id 2) and
 * TO-3001 (Id 3). Some tests add AddSupplierTransfer's orders beside them or change seeded rows
 * before the site starts. Fields reads several form values in the order named, so one assertion
 * covers a whole form. The transfer-out pages use ContentButton where transfer in uses
 * ContentsButton.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Xunit;

public class TransferTests
{
    /// <summary>A transfer in from a supplier and a transfer out with no lines, besides the shipped ones.</summary>
    private static void AddSupplierTransfer(XDocument store)
    {
        // The transfer in carries a SupplierId, while the transfer out has only a To destination.
        store.Root.Add(XElement.Parse("<PurchaseOrder><Id>6</Id><PONumber>TI-2000</PONumber><POTitle>Returned stock</POTitle>" +
            "<Created>2026-12-04T08:00:00</Created><POStatus>Open</POStatus><POType>4</POType><SupplierId>1</SupplierId></PurchaseOrder>"),
            XElement.Parse("<PurchaseOrder><Id>7</Id><PONumber>TO-3002</PONumber><POStatus>Open</POStatus><POType>3</POType><To>Depot</To></PurchaseOrder>"));
    }

    private static string[] Fields(Page page, params string[] names)
    {
        return names.Select(name => page[name]).ToArray();
    }

    [Fact]
    public void TheSelectionPagesShowEachTransferType()
    {
        using (Site site = new Site(AddSupplierTransfer))
        {
            Page page = site.Browser().Open("SelectTransferIn.aspx");
            Assert.Equal(new[] { "TI-2000", "TI-2001" }, page.SelectOptions("PONumberDropDown").Select(o => o.Value));
            // A transfer in with a supplier shows type Supplier and the supplier's name as the
            // ship-to text.
            Assert.Equal(new[] { "Returned stock", "12/4/2026", "Supplier", "Acme Foods" },
                new[] { page.Text("TitleText"), page.Text("DateText"), page.Text("TransferType"), page.Text("ShipToText") });
            Page empty = page.Click("ContentsButton");
            // The added transfer in has no lines, so Edit and Receive are disabled.
            Assert.True(empty.Disabled("EditButton") && empty.Disabled("ReceiveButton"));
            page = page.Change("PONumberDropDown", "2");
            // Value 2, the seeded transfer in, is inter-store and shows the other store as
            // ship-to.
            Assert.Equal(new[] { "Inter-Store", "Harbor Mall Store" }, new[] { page.Text("TransferType"), page.Text("ShipToText") });
            Assert.Equal("/ReceiveTransferItem.aspx?ReturnUrl=SelectTransferIn.aspx", page.Click("NextButton").Uri.PathAndQuery);
            Assert.Equal("Transfer# TI-2001", page.Click("ContentsButton").Text("pageTitle"));
            Assert.Equal("movement.htm", page.Click("BackButton").Path);

            page = site.Browser().Open("SelectTransferOut.aspx");
            Assert.Equal(new[] { "TO-3001", "TO-3002" }, page.SelectOptions("PONumberDropDown").Select(o => o.Value));
            Assert.Equal(new[] { "To the warehouse", "Standard", "Central Warehouse" },
                new[] { page.Text("TitleText"), page.Text("TransferType"), page.Text("ShipToText") });
            // Next on a transfer out opens IssueTransferItem with the selection page as its return
            // address.
            Assert.Equal("/IssueTransferItem.aspx?ReturnUrl=SelectTransferOut.aspx", page.Click("NextButton").Uri.PathAndQuery);
            Assert.Equal("Transfer# TO-3001", page.Click("ContentButton").Text("pageTitle"));
            // Selecting Id 7, the added transfer out with no lines, disables Edit and Issue.
            empty = page.Change("PONumberDropDown", "7").Click("ContentButton");
            Assert.True(empty.Disabled("EditButton") && empty.Disabled("IssueButton"));
            Assert.Equal("movement.htm", page.Click("BackButton").Path);
        }
    }

    [Fact]
    public void TransferLinesActOnTheSelectedLine()
    {
        using (Site site = new Site())
        {
            Page page = site.Browser().Open("SelectTransferIn.aspx").Click("ContentsButton");
            // The seeded transfer in has one line; Skip(1) drops the first cell before comparing.
            Assert.Equal(new[] { "3", "1002", "Pretzels", "25", "0", "10", "0" }, page.Grid("TransferGrid").Single().Skip(1));
            Page edit = page.Click("EditButton");
            Assert.Equal("Edit Transfer In Item", edit.Text("TaskLabel"));
            Assert.True(edit.Disabled("CodeText"));
            // Edit loads the line's cost, on-hand, committed and ordered figures with the code
            // locked.
            Assert.Equal(new[] { "1002", "$0.90", "25", "0", "10" }, Fields(edit, "CodeText", "CostText", "OnHandText", "CommittedText", "OrderedText"));
            Assert.Equal("TransferInDetails.aspx", edit.Set("OrderedText", "12").Click("AcceptButton").Path);
            Assert.Equal("12", site.Row("PurchaseOrderLine", "PurchaseOrderId", "2", "ItemId", "2")["Ordered"]);
            // page is still the details page, so Receive acts on its line and opens with code
            // 1002.
            Page receive = page.Click("ReceiveButton");
            Assert.Equal("/ReceiveTransferItem.aspx?ReturnUrl=TransferInDetails.aspx", receive.Uri.PathAndQuery);
            Assert.Equal("1002", receive["CodeText"]);
            Assert.Equal("SelectTransferIn.aspx", page.Click("BackButton").Path);

            page = site.Browser().Open("SelectTransferOut.aspx").Click("ContentButton");
            Page issue = page.Click("IssueButton");
            Assert.Equal("/IssueTransferItem.aspx?ReturnUrl=TransferOutDetails.aspx", issue.Uri.PathAndQuery);
            // Issue carries the line's product with the quantity defaulting to 1.
            Assert.Equal(new[] { "1005", "Spring Water", "1" }, Fields(issue, "CodeText", "DescriptionText", "QuantityText"));
            Assert.Equal("Transfer Out Item", page.Click("ScanButton").Text("TaskLabel"));
        }
    }

    [Fact]
    public void TransferItemsAddALineOrLoadTheOneOnTheTransfer()
    {
        using (Site site = new Site())
        {
            Page page = site.Browser().Open("SelectTransferIn.aspx").Click("ContentsButton").Click("ScanButton").Change("CodeText", "1004");
            // The seeded transfer in has no supplier, so supplier text is blank and the cost is
            // the product's own.
            Assert.Equal(new[] { "Orange Juice", "", "$1.75", "18", "0", "1" },
                Fields(page, "DescriptionText", "SupplierText", "CostText", "OnHandText", "CommittedText", "OrderedText"));
            page = page.Set("OrderedText", "6").Click("AcceptButton");
            Assert.Equal("", page["CodeText"]);
            // Accepting a product not on the transfer adds a line with the typed quantity, price
            // and description.
            Assert.Equal(new[] { "6", "1.75", "Orange Juice" }, new[] { "Ordered", "Price", "ItemDescription" }.Select(c => site.Row("PurchaseOrderLine", "PurchaseOrderId", "2", "ItemId", "4")[c]));
            page = page.Change("CodeText", "1002");
            // 1002 is already on the transfer, so its ordered quantity and price are loaded.
            Assert.Equal(new[] { "10", "$0.90" }, Fields(page, "OrderedText", "CostText"));
            // The create-product confirm names TransferInItem as the return address.
            Assert.Contains("if (ok) window.location.assign('EditProduct.aspx?ReturnUrl=TransferInItem.aspx&LookupCode=' + encodeURIComponent(document.forms.Form1.CodeText.value)", page.Set("CodeText", "7777").Click("AcceptButton").Html);

            page = site.Browser().Open("SelectTransferOut.aspx").Click("ContentButton").Click("ScanButton").Change("CodeText", "1001");
            // The product's on-hand and committed figures are shown, with ordered defaulting to 1
            // and no alert raised.
            Assert.Equal(new[] { "Potato Chips", "$1.20", "40", "5", "1" }, Fields(page, "DescriptionText", "CostText", "OnHandText", "CommittedText", "OrderedText"));
            Assert.Empty(page.Alerts);
            Assert.Contains("Cost is invalid.", page.Set("CostText", "free").Click("AcceptButton").Alerts);
            Assert.Contains("Quantity ordered is invalid.", page.Set("OrderedText", "many").Click("AcceptButton").Alerts);
            // Eleven digits exceed the Int32 range and are rejected like text.
            Assert.Contains("Quantity ordered is invalid.", page.Set("OrderedText", "99999999999").Click("AcceptButton").Alerts);
            // None of the rejected accepts stored a line.
            Assert.DoesNotContain(site.Rows("PurchaseOrderLine"), r => r["PurchaseOrderId"] == "3" && r["ItemId"] == "1");
            page.Set("OrderedText", "2").Set("CostText", "$1,200.00").Click("AcceptButton");
            // Currency formatting is stripped: $1,200.00 stores 1200.00.
            Assert.Equal(new[] { "2", "1200.00" }, new[] { "Ordered", "Price" }.Select(c => site.Row("PurchaseOrderLine", "PurchaseOrderId", "3", "ItemId", "1")[c]));
            Assert.Contains("if (ok) window.location.assign('EditProduct.aspx?ReturnUrl=TransferOutItem.aspx&LookupCode=' + encodeURIComponent(document.forms.Form1.CodeText.value)", page.Set("CodeText", "7777").Click("AcceptButton").Html);
        }
    }

    [Fact]
    public void TheTransfersSupplierReachesTheItemPages()
    {
        // Giving TO-3001 a supplier and putting a newline in a product name lets the tests check
        // the supplier path and alert escaping on both directions.
        using (Site site = new Site(store => { AddSupplierTransfer(store); store.Root.Elements("PurchaseOrder").Single(p => (string)p.Element("PONumber") == "TO-3001").Add(new XElement("SupplierId", 1));
            store.Root.Elements("Product").Single(p => (string)p.Element("LookupCode") == "2001").SetElementValue("Name", "Claw Hammer\n16 oz"); }))
        {
            Browser browser = site.Browser();
            Page page = browser.Open("SelectTransferIn.aspx").Click("ContentsButton").Click("ScanButton");
            // The scan page for TI-2000, listed first, holds its supplier Id in supplierIdField.
            Assert.Equal("1", page["supplierIdField"]);
            page = page.Change("CodeText", "1002");
            // With a supplier the cost shown is the supplier's $0.85 rather than the product's
            // $0.90.
            Assert.Equal(new[] { "Acme Foods", "$0.85" }, Fields(page, "SupplierText", "CostText"));
            page = page.Change("CodeText", "2001");
            // The newline in the name appears as a backslash-n escape inside the alert text.
            Assert.Contains("Warning: Product 2001 - Claw Hammer\\n16 oz not available from the supplier for this Transfer.", page.Alerts);
            Assert.DoesNotContain("document.Form1.", page.Html);
            page = browser.Open("SelectTransferOut.aspx").Click("ContentButton").Click("ScanButton").Change("CodeText", "2001");
            Assert.Contains("Warning: Product 2001 - Claw Hammer\\n16 oz not available from the supplier for this Transfer.", page.Alerts);
            Assert.DoesNotContain("document.Form1.", page.Html);

            page = browser.Open("SelectTransferIn.aspx").Click("NextButton").Change("CodeText", "CHIPS");
            // ReceiveTransferItem for TI-2000 shows the supplier for a product it supplies.
            Assert.Equal(new[] { "1001", "Acme Foods", "1" }, Fields(page, "CodeText", "SupplierText", "QuantityText"));
            page = page.Change("CodeText", "2002");
            Assert.Equal("Supplier not found", page["SupplierText"]);
            Assert.Equal("Product not found", page.Set("CodeText", "7777").Click("AcceptButton")["DescriptionText"]);
        }
    }

    [Fact]
    public void ReceivedAndIssuedQuantitiesAccumulateOnOneLine()
    {
        using (Site site = new Site())
        {
            Page page = site.Browser().Open("SelectTransferIn.aspx").Click("NextButton").Change("CodeText", "1002");
            // The seeded transfer in has no supplier, so supplier shows "Not Specified" and
            // quantity defaults to 1.
            Assert.Equal(new[] { "Pretzels", "Not Specified", "1" }, Fields(page, "DescriptionText", "SupplierText", "QuantityText"));
            page = page.Click("AcceptButton").Change("CodeText", "1002").Set("QuantityText", "4").Click("AcceptButton");
            // Receiving 1 and then 4 adds 5 to the existing line while ordered stays 10.
            Assert.Equal(new[] { "5", "10" }, new[] { "Received", "Ordered" }.Select(c => site.Row("PurchaseOrderLine", "PurchaseOrderId", "2", "ItemId", "2")[c]));
            Assert.Equal("SelectTransferIn.aspx", page.Click("BackButton").Path);

            page = site.Browser().Open("SelectTransferOut.aspx").Click("NextButton").Change("CodeText", "1006");
            Assert.Contains("Quantity is invalid.", page.Set("QuantityText", "lots").Click("AcceptButton").Alerts);
            // The rejected quantity stored no line for the product.
            Assert.DoesNotContain(site.Rows("PurchaseOrderLine"), r => r["ItemId"] == "6");
            page = page.Set("QuantityText", "3").Click("AcceptButton");
            // A product not on the transfer out gets a new line with ordered equal to issued and
            // the product's price.
            Assert.Equal(new[] { "3", "3", "2.50" }, new[] { "Received", "Ordered", "Price" }.Select(c => site.Row("PurchaseOrderLine", "PurchaseOrderId", "3", "ItemId", "6")[c]));

            page = page.Change("CodeText", "nothing");
            Assert.Contains("Product not found.  Press OK to create a new product.", page.Alerts);
            Assert.Equal("/EditProduct.aspx?ReturnUrl=IssueTransferItem.aspx", page.Click("NewItemButton").Uri.PathAndQuery);
            // Index 4 on the first lookup page is code 1005, product Id 5, returned to
            // IssueTransferItem.
            page = page.Click("LookupButton").SelectRow("ProductGrid", 4);
            Assert.Equal("/IssueTransferItem.aspx?ProductId=5", page.Uri.PathAndQuery);
            Assert.Equal("Spring Water", page["DescriptionText"]);
            // An unknown code typed after a lookup shows the not-found text rather than keeping
            // the looked-up product.
            Assert.Equal("Product not found", page.Set("CodeText", "nothing").Click("AcceptButton")["DescriptionText"]);
        }
    }
}
