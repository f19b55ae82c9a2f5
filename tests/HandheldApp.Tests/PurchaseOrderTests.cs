/*
 * Covers the purchase order flow: choosing an open order on SelectPO, listing its lines on
 * PODetails, and adding, editing and receiving lines through OrderItem and ReceiveItem. Some tests
 * add XML elements to the seeded store before the site starts, so the seeded order PO-1001 (Id 1)
 * can be set beside extra orders or lines. OrderLines opens the details of the first order listed
 * on SelectPO. Pages reached from SelectPO act on the order chosen there without it appearing in
 * their URLs. Results are checked through the PurchaseOrderLine rows that Site.Row returns.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Xunit;

public class PurchaseOrderTests
{
    private static Page OrderLines(Site site)
    {
        return site.Browser().Open("SelectPO.aspx").Click("ContentsButton");
    }

    [Fact]
    public void SelectOrderListsOpenPurchaseOrdersWithTheirDetails()
    {
        // The added order lists first and has no SupplierId, so its supplier text is blank, and
        // with no lines Edit is disabled.
        using (Site site = new Site(store => store.Root.Add(XElement.Parse(
            "<PurchaseOrder><Id>5</Id><PONumber>PO-1000</PONumber><POTitle>Weekly order</POTitle>" +
            "<Created>2026-12-05T08:00:00</Created><POStatus>Open</POStatus><POType>1</POType></PurchaseOrder>"))))
        {
            Page page = site.Browser().Open("SelectPO.aspx");
            Assert.Equal(new[] { "PO-1000", "PO-1001" }, page.SelectOptions("PONumberDropDown").Select(o => o.Value));
            Assert.Equal(new[] { "Weekly order", "12/5/2026", "Open", "" },
                new[] { page.Text("TitleText"), page.Text("DateText"), page.Text("StatusText"), page.Text("SupplierText") });
            Assert.True(page.Click("ContentsButton").Disabled("EditButton"));
            // Selecting value 1, the seeded order's Id, refreshes title, date and supplier.
            page = page.Change("PONumberDropDown", "1");
            Assert.Equal(new[] { "Snack restock", "12/1/2026", "Acme Foods" },
                new[] { page.Text("TitleText"), page.Text("DateText"), page.Text("SupplierText") });
            // Next opens ReceiveItem with SelectPO as its return address.
            Assert.Equal("/ReceiveItem.aspx?ReturnUrl=SelectPO.aspx", page.Click("NextButton").Uri.PathAndQuery);
            Assert.Equal("PO# PO-1001", page.Click("ContentsButton").Text("pageTitle"));
            Assert.Equal("movement.htm", page.Click("BackButton").Path);
        }
    }

    [Fact]
    public void OrderLinesShowNewestFirstPagedAndActOnTheSelectedLine()
    {
        // The two added lines for items 4 and 5 join the two seeded lines of order 1; the grid
        // shows newest first, three rows a page, so code 1001 is alone on page two.
        using (Site site = new Site(store => store.Root.Add(XElement.Parse(
            "<PurchaseOrderLine><Id>9</Id><PurchaseOrderId>1</PurchaseOrderId><ItemId>4</ItemId><Ordered>6</Ordered>" +
            "<Updated>2026-12-01T09:02:00</Updated></PurchaseOrderLine>"),
            XElement.Parse("<PurchaseOrderLine><Id>10</Id><PurchaseOrderId>1</PurchaseOrderId><ItemId>5</ItemId><Ordered>8</Ordered>" +
            "<Updated>2026-12-01T09:03:00</Updated></PurchaseOrderLine>"))))
        {
            Page page = OrderLines(site);
            Assert.Equal(new[] { "1005", "1004", "1003" }, page.Grid("PurchaseOrderGrid").Select(r => r[2]));
            page = page.Click("PageNextButton");
            // Skip(1) drops the first cell, so the comparison starts at the second column.
            Assert.Equal(new[] { "1", "1001", "Potato Chips", "24", "0" }, page.Grid("PurchaseOrderGrid").Single().Skip(1));
            // Back on page one, index 2 is the third line, code 1003.
            page = page.Click("PageBackButton").SelectRow("PurchaseOrderGrid", 2);

            Page edit = page.Click("EditButton");
            Assert.Equal("OrderItem.aspx", edit.Path);
            Assert.Equal("Edit Order Item", edit.Text("TaskLabel"));
            Assert.Equal("1003", edit["CodeText"]);
            Assert.True(edit.Disabled("CodeText"));
            // Accept saves the ordered quantity and returns to PODetails, where the edited line
            // now sorts first as the newest.
            edit = edit.Set("OrderedText", "50").Click("AcceptButton");
            Assert.Equal("PODetails.aspx", edit.Path);
            Assert.Equal("50", site.Row("PurchaseOrderLine", "PurchaseOrderId", "1", "ItemId", "3")["Ordered"]);
            Assert.Equal(new[] { "1003", "50" }, edit.Grid("PurchaseOrderGrid").First().Where((c, i) => i == 2 || i == 4));

            // page is still the details page with the third line selected, so Receive carries code
            // 1003 and Scan opens OrderItem in add mode with the code editable.
            Page receive = page.Click("ReceiveButton");
            Assert.Equal("/ReceiveItem.aspx?ReturnUrl=PODetails.aspx", receive.Uri.PathAndQuery);
            Assert.Equal("1003", receive["CodeText"]);
            Page scan = page.Click("ScanButton");
            Assert.Equal("Order Item", scan.Text("TaskLabel"));
            Assert.False(scan.Disabled("CodeText"));
            Assert.Equal("SelectPO.aspx", page.Click("BackButton").Path);
        }
    }

    [Fact]
    public void OrderItemAddsALineWithTheSuppliersDefaultsAndLoadsALineAlreadyOnTheOrder()
    {
        using (Site site = new Site())
        {
            // For a product not yet on the order the line defaults to ordered 1 and received 0,
            // with cost and tax rate shown as currency and percent.
            Page page = OrderLines(site).Click("ScanButton").Change("CodeText", "1002");
            Assert.Equal(new[] { "Pretzels", "Acme Foods", "1", "0", "$0.85", "5.50 %" },
                new[] { page["DescriptionText"], page["SupplierText"], page["OrderedText"], page["ReceivedText"], page["CostText"], page["TaxRateText"] });
            Assert.Empty(page.Alerts);
            // The code is changed away and back so the last change reloads the product with MPQ
            // checked, setting ordered to 10.
            page = page.Check("SupplierMPQCheckBox", true).Change("CodeText", "PRETZEL").Change("CodeText", "1002");
            Assert.Equal("10", page["OrderedText"]);
            page = page.Click("AcceptButton");
            // After Accept the form is cleared; the line stores the supplier's order number and
            // the item description.
            Assert.Equal(new[] { "", "", "" }, new[] { page["CodeText"], page["DescriptionText"], page["CostText"] });
            var line = site.Row("PurchaseOrderLine", "PurchaseOrderId", "1", "ItemId", "2");
            Assert.Equal(new[] { "10", "0", "0.85", "5.5", "AF-1002", "Pretzels" },
                new[] { "Ordered", "Received", "Price", "TaxRate", "OrderNumber", "ItemDescription" }.Select(c => line[c]));

            // CHIPS resolves to 1001, already on the order, so its existing quantity 24 is loaded
            // instead of the default.
            page = page.Change("CodeText", "CHIPS");
            Assert.Equal(new[] { "1001", "24", "$1.10", "8.25 %" }, new[] { page["CodeText"], page["OrderedText"], page["CostText"], page["TaxRateText"] });
            page.Set("OrderedText", "30").Click("AcceptButton");
            Assert.Equal("30", site.Row("PurchaseOrderLine", "PurchaseOrderId", "1", "ItemId", "1")["Ordered"]);
            // Two seeded lines plus the pretzels line make three, so accepting 1001 updated its
            // line rather than adding one.
            Assert.Equal(3, site.Rows("PurchaseOrderLine").Count(r => r["PurchaseOrderId"] == "1"));

            page = page.Change("CodeText", "1006");
            // With no supplier link for this order, supplier is blank, tax is 0 and a warning
            // alert is raised.
            Assert.Equal(new[] { "", "$2.50", "0.00 %" }, new[] { page["SupplierText"], page["CostText"], page["TaxRateText"] });
            Assert.Contains("Warning: Product 1006 - Trail Mix not available from the supplier for this PO.", page.Alerts);
            // Generated script reaches the form through document.forms, never through
            // document.Form1.
            Assert.DoesNotContain("document.Form1.", page.Html);
            // An unknown code on Accept emits a confirm whose OK opens EditProduct with the typed
            // code URL-encoded and OrderItem as the return address.
            Assert.Contains("if (ok) window.location.assign('EditProduct.aspx?ReturnUrl=OrderItem.aspx&LookupCode=' + encodeURIComponent(document.forms.Form1.CodeText.value)", page.Set("CodeText", "7777").Click("AcceptButton").Html);
        }
    }

    [Fact]
    public void OrderItemReadsCurrencyAndPercentAndNamesTheFieldThatDoesNotParse()
    {
        using (Site site = new Site())
        {
            Page page = OrderLines(site).Click("ScanButton").Change("CodeText", "1002");
            // The fields are read in the order received, ordered, cost, rate: each bad value is
            // named while every field read before it is good.
            Assert.Contains("Tax rate is invalid.", page.Set("TaxRateText", "n/a").Click("AcceptButton").Alerts);
            Assert.Contains("Cost is invalid.", page.Set("CostText", "abc").Click("AcceptButton").Alerts);
            Assert.Contains("Quantity ordered is invalid.", page.Set("OrderedText", "x").Click("AcceptButton").Alerts);
            Assert.Contains("Quantity received is invalid.", page.Set("ReceivedText", "").Click("AcceptButton").Alerts);
            // Eleven digits exceed the Int32 range, so an overflowing quantity is rejected like
            // text.
            Assert.Contains("Quantity received is invalid.", page.Set("ReceivedText", "99999999999").Click("AcceptButton").Alerts);
            // None of the rejected accepts stored a line, so order 1 still has its two seeded
            // lines.
            Assert.Equal(2, site.Rows("PurchaseOrderLine").Count(r => r["PurchaseOrderId"] == "1"));

            // Currency symbol, thousands separator and percent sign are accepted: $1,234.50 stores
            // 1234.50 and 8.25 % stores 8.25.
            page.Set("ReceivedText", "0").Set("OrderedText", "5").Set("CostText", "$1,234.50").Set("TaxRateText", "8.25 %").Click("AcceptButton");
            Assert.Equal(new[] { "1234.50", "8.25" }, new[] { site.Row("PurchaseOrderLine", "PurchaseOrderId", "1", "ItemId", "2")["Price"], site.Row("PurchaseOrderLine", "PurchaseOrderId", "1", "ItemId", "2")["TaxRate"] });
        }
    }

    [Fact]
    public void ReceiptsAccumulateOnTheLineOrAddOneOrderedAsReceived()
    {
        using (Site site = new Site())
        {
            // Next on SelectPO opens ReceiveItem for the selected order; the quantity defaults to
            // 1.
            Page page = site.Browser().Open("SelectPO.aspx").Click("NextButton").Change("CodeText", "CHIPS");
            Assert.Equal(new[] { "1001", "Potato Chips", "Acme Foods", "1" },
                new[] { page["CodeText"], page["DescriptionText"], page["SupplierText"], page["QuantityText"] });
            page = page.Click("AcceptButton");
            // Accept receives the quantity and clears the code, leaving Accept disabled until
            // another code is entered.
            Assert.True(page.Disabled("AcceptButton"));
            page = page.Check("SupplierMPQCheckBox", true).Change("CodeText", "1001");
            Assert.Equal("12", page["QuantityText"]);
            page = page.Click("AcceptButton");
            // Received 0 on the line, plus 1, plus the minimum quantity 12, gives 13.
            Assert.Equal("13", site.Row("PurchaseOrderLine", "PurchaseOrderId", "1", "ItemId", "1")["Received"]);

            page = page.Change("CodeText", "1006");
            // A product not linked to the order's supplier shows "Supplier not found" but can
            // still be received.
            Assert.Equal(new[] { "Supplier not found", "1" }, new[] { page["SupplierText"], page["QuantityText"] });
            Assert.Contains("Quantity is invalid.", page.Set("QuantityText", "some").Click("AcceptButton").Alerts);
            page.Set("QuantityText", "3").Click("AcceptButton");
            var line = site.Row("PurchaseOrderLine", "PurchaseOrderId", "1", "ItemId", "6");
            // A product not on the order gets a new line with ordered equal to received and the
            // product's price.
            Assert.Equal(new[] { "3", "3", "2.50", "Trail Mix" }, new[] { "Received", "Ordered", "Price", "ItemDescription" }.Select(c => line[c]));
            Assert.Equal("SelectPO.aspx", page.Click("BackButton").Path);
        }
    }

    [Fact]
    public void ReceiveItemOffersLookupAndNewProductsAndShowsAMissingSupplier()
    {
        // Removing the seeded order's SupplierId makes the supplier show as "Not Specified" after
        // a lookup.
        using (Site site = new Site(store => store.Root.Elements("PurchaseOrder").First().Element("SupplierId").Remove()))
        {
            Page page = site.Browser().Open("SelectPO.aspx").Click("NextButton").Change("CodeText", "7777");
            Assert.Equal("Product not found", page["DescriptionText"]);
            Assert.Contains("Product not found.  Press OK to create a new product.", page.Alerts);
            // NewItem opens EditProduct with ReceiveItem as the return address.
            Assert.Equal("/EditProduct.aspx?ReturnUrl=ReceiveItem.aspx", page.Click("NewItemButton").Uri.PathAndQuery);

            page = page.Click("LookupButton");
            Assert.Equal("/ItemLookup.aspx?ReturnUrl=ReceiveItem.aspx", page.Uri.PathAndQuery);
            // Page two, index 1 is code 2001, product Id 7.
            page = page.Click("PageNextButton").SelectRow("ProductGrid", 1);
            Assert.Equal("/ReceiveItem.aspx?ProductId=7", page.Uri.PathAndQuery);
            Assert.Equal(new[] { "2001", "Claw Hammer", "Not Specified", "1" },
                new[] { page["CodeText"], page["DescriptionText"], page["SupplierText"], page["QuantityText"] });
            // An unknown code typed after a lookup shows the not-found text rather than keeping
            // the looked-up product.
            Assert.Equal("Product not found", page.Set("CodeText", "7777").Click("AcceptButton")["DescriptionText"]);
        }
    }
}
