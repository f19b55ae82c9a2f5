/*
 * Drives the physical inventory pages through Browser and Page on a fresh Site per test. Results
 * are checked both in the rendered pages and in the rows written to the site's store file. Tests
 * that need other data edit the store in the Site constructor before the host starts.
 * StartCounting leads from the sheet list to the counting page with initials "JD", which later
 * shows in saved entries.
 */
using System.Linq;
using System.Collections.Generic;
using System.Xml.Linq;
using Xunit;

public class PhysicalInventoryTests
{
    /// <summary>Opens the sheet list, enters the initials, sets the add flag and goes on to counting.</summary>
    private static Page StartCounting(Site site, bool addToWorksheet)
    {
        Page page = site.Browser().Open("PhysicalInventoryList.aspx");
        // The box is ticked when the page is served, so clearing it needs a postback on its name
        // for the server to see the cleared box before Count is pressed.
        if (!addToWorksheet)
            page = page.Check("idAddToWorkSheetCheck", false).PostBack("idAddToWorkSheetCheck", "");
        return page.Set("idInitialsText", "JD").Click("idCountButton");
    }

    [Fact]
    public void TheSheetChoiceShowsTheOpenSheetsAndAsksForInitials()
    {
        // Adds a second open sheet with id 2. It is listed first, and its description shows by
        // default.
        using (Site site = new Site(store => store.Root.Add(XElement.Parse(
            "<PhysicalInventory><Id>2</Id><Reference>PI-2026-11</Reference><Description>November count</Description>" +
            "<OpenedDate>2026-11-01T07:00:00</OpenedDate><Status>Open</Status></PhysicalInventory>"))))
        {
            Page page = site.Browser().Open("PhysicalInventoryList.aspx");
            Assert.Equal(new[] { "PI-2026-11", "PI-2026-12" }, page.SelectOptions("idReferenceDropDown").Select(o => o.Value));
            Assert.Equal("November count", page["idDescriptionText"]);
            // Option values are sheet ids. Choosing 1 posts back and fills that sheet's
            // description and opened date.
            page = page.Change("idReferenceDropDown", "1");
            Assert.Equal("December count", page["idDescriptionText"]);
            Assert.Equal("12/1/2026 7:00:00 AM", page["idOpenedText"]);
            Assert.Equal("on", page["idAddToWorkSheetCheck"]);

            // Without initials, Count stays on the list and raises the alert.
            page = page.Click("idCountButton");
            Assert.Equal("PhysicalInventoryList.aspx", page.Path);
            Assert.Contains("Please enter your initials.", page.Alerts);

            page = page.Check("idAddToWorkSheetCheck", false).PostBack("idAddToWorkSheetCheck", "")
                .Set("idInitialsText", "JD").Click("idCountButton");
            Assert.Equal("PhysicalInventory.aspx", page.Path);
            page = page.Click("idBackButton");
            // Back restores the earlier choices: the box stays unticked, and the initials and
            // sheet stay as they were.
            Assert.Null(page["idAddToWorkSheetCheck"]);
            Assert.Equal("JD", page["idInitialsText"]);
            Assert.Equal("1", page["idReferenceDropDown"]);
            Assert.Equal("PhysicalInventorySheet.aspx", page.Click("idDisplayWorksheetButton").Path);
            Assert.Equal("inventory.htm", site.Browser().Open("PhysicalInventoryList.aspx").Click("idCancelButton").Path);
        }
    }

    [Fact]
    public void WithNoOpenSheetOnlyTheMessageShows()
    {
        // Element picks the first PhysicalInventory row, so this closes that sheet.
        using (Site site = new Site(store => store.Root.Element("PhysicalInventory").Element("Status").Value = "Closed"))
        {
            Page page = site.Browser().Open("PhysicalInventoryList.aspx");
            Assert.Equal("There is no open inventory sheet.", page.Text("nosheet"));
            Assert.False(page.Has("formTable") || page.Has("idCountButton") || page.Has("idDisplayWorksheetButton"));
        }
    }

    [Fact]
    public void CountsByCodeOrAliasAccumulateOnTheProductsEntry()
    {
        using (Site site = new Site())
        {
            Page page = StartCounting(site, true);
            // Save stays disabled until a known code fills the line.
            Assert.True(page.Disabled("idSaveButton"));
            page = page.Change("idCodeText", "1001");
            Assert.Equal(new[] { "Potato Chips", "1" }, new[] { page["idDescriptionText"], page["idQuantityText"] });
            page = page.Click("idSaveButton");
            Assert.Equal("", page["idCodeText"]);
            page = page.Change("idCodeText", "CHIPS");
            // The alias resolves to code 1001, which replaces the typed text.
            Assert.Equal("1001", page["idCodeText"]);
            page.Set("idQuantityText", "2").Click("idSaveButton");

            var entry = site.Row("PhysicalInventoryEntry", "ProductId", "1");
            // 1 + 2 = 3 is added onto the same entry, and the row count stays 3, so no row was
            // added.
            Assert.Equal(new[] { "3", "JD" }, new[] { entry["QuantityCounted"], entry["Initials"] });
            Assert.Equal(3, site.Rows("PhysicalInventoryEntry").Count);
        }
    }

    [Fact]
    public void AProductNotOnTheSheetIsAddedOnlyWhenTheFlagIsOn()
    {
        using (Site site = new Site())
        {
            // With the flag off, a product missing from the sheet is refused with the alert, and
            // no row is written.
            Page page = StartCounting(site, false).Change("idCodeText", "2001").Click("idSaveButton");
            Assert.Contains("Product 2001 is not available on this worksheet.", page.Alerts);
            Assert.Equal(3, site.Rows("PhysicalInventoryEntry").Count);

            StartCounting(site, true).Change("idCodeText", "2001").Click("idSaveButton");
            var entry = site.Row("PhysicalInventoryEntry", "ProductId", "7");
            // The new line records sheet 1, quantity 1, the product's price and cost, location 0
            // and the initials.
            Assert.Equal(new[] { "1", "1", "14.99", "7.50", "0", "JD" },
                new[] { "PhysicalInventoryId", "QuantityCounted", "Price", "Cost", "LocationId", "Initials" }.Select(c => entry[c]));
        }
    }

    [Fact]
    public void ABadQuantityOrAnUnknownCodeSavesNothing()
    {
        using (Site site = new Site())
        {
            // "two" is not a number, so nothing is saved and product 2's entry keeps 0.
            Page page = StartCounting(site, true).Change("idCodeText", "1002").Set("idQuantityText", "two").Click("idSaveButton");
            Assert.Contains("Quantity is invalid", page.Alerts);
            Assert.Equal("0", site.Row("PhysicalInventoryEntry", "ProductId", "2")["QuantityCounted"]);
            page = page.Click("idClearButton");
            Assert.Equal(new[] { "", "", "" }, new[] { page["idCodeText"], page["idDescriptionText"], page["idQuantityText"] });

            page = page.Change("idCodeText", "9999");
            Assert.Equal("Product not found", page["idDescriptionText"]);
            Assert.True(page.Disabled("idSaveButton"));
            Assert.Contains("Product not found.  Press OK to create a new product.", page.Alerts);
            // For an unknown code, NewItemButton leads to product editing with a return to the
            // counting page.
            page = page.Click("NewItemButton");
            Assert.Equal("/EditProduct.aspx?ReturnUrl=PhysicalInventory.aspx", page.Uri.PathAndQuery);
        }
    }

    [Fact]
    public void TheSheetViewPagesThroughTheCountedLines()
    {
        using (Site site = new Site())
        {
            StartCounting(site, true).Change("idCodeText", "2002").Set("idQuantityText", "4").Click("idSaveButton");
            Page page = site.Browser().Open("PhysicalInventoryList.aspx").Click("idDisplayWorksheetButton");
            Assert.Equal("Physical Inventory# PI-2026-12", page.Text("pageTitle"));
            // Column 2 holds the code. The first page shows three lines, so the added 2002 line
            // moves to the second page.
            Assert.Equal(new[] { "1001", "1002", "1003" }, page.Grid("PhysInvGrid").Select(r => r[2]));
            // Back is disabled on the first page, and Next on the last.
            Assert.True(page.Disabled("PageBackButton"));
            page = page.Click("PageNextButton");
            Assert.Equal(new[] { "2002", "Tape Measure", "4" }, page.Grid("PhysInvGrid").Single().Skip(2));
            Assert.True(page.Disabled("PageNextButton"));
            page = page.Click("PageBackButton");
            Assert.Equal(3, page.Grid("PhysInvGrid").Count);
            Assert.Equal("PhysicalInventory.aspx", page.Click("idCountItemsButton").Path);
        }
    }
}
