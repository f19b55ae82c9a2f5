/*
 * Drives the product editing page through a browser against a freshly seeded site, then reads the
 * stored Product and ProductSupplier rows to check what a save wrote. Each test opens its own Site
 * in a using block, so no test sees another's changes. Change is used where the page must react to
 * a field, such as a code lookup or the department list. Set only fills a value that is posted
 * with the next Click or Change. The tests cover new codes, updates found by code or alias, number
 * parsing under another server culture, dialog-style return addresses and the lookup round trip.
 */
using System.Linq;
using Xunit;

public class EditProductTests
{
    [Fact]
    public void ANewCodeIsSavedWithItsSupplierLinkAndTheCategoriesFollowTheDepartment()
    {
        using (Site site = new Site())
        {
            Page page = site.Browser().Open("EditProduct.aspx").Change("idCodeText", "3001");
            Assert.Equal("3001", page["idCodeText"]);
            // With no department chosen the category list holds only the none entry; choosing
            // department 2 adds that department's categories.
            Assert.Equal(new[] { "<None>" }, page.SelectOptions("idCategoryList").Select(o => o.Value));
            page = page.Change("idDepartmentList", "2");
            Assert.Equal(new[] { "<None>", "Hand Tools" }, page.SelectOptions("idCategoryList").Select(o => o.Value));

            page = page.Set("idItemText", "Light Bulb").Set("idSupplierList", "2").Set("idCategoryList", "3")
                .Set("idPriceText", "1.99").Set("idCostText", "0.80").Set("idQuantityText", "30").Click("idSaveButton");
            // A blank code field after Save shows the form was reset for the next entry.
            Assert.Equal("", page["idCodeText"]);

            var product = site.Row("Product", "LookupCode", "3001");
            // DepartmentId 2 comes from the earlier department change and DeptCategoryId 3 from
            // the category list, so both lists are posted with the save.
            Assert.Equal(new[] { "Light Bulb", "2", "2", "3", "1.99", "0.80", "30" },
                new[] { "Name", "SupplierId", "DepartmentId", "DeptCategoryId", "Base", "Cost", "Quantity" }.Select(c => product[c]));
            // Saving a new product also writes a supplier link whose cost matches the cost typed
            // on the form.
            var link = site.Row("ProductSupplier", "ProductId", product["Id"]);
            Assert.Equal("2", link["SupplierId"]);
            Assert.Equal("0.80", link["Cost"]);
        }
    }

    [Fact]
    public void SavingAnExistingCodeOrAliasUpdatesThatProduct()
    {
        using (Site site = new Site())
        {
            // Typing the alias CHIPS loads product 1001 and replaces the field with its real code.
            Page page = site.Browser().Open("EditProduct.aspx").Change("idCodeText", "CHIPS");
            Assert.Equal("1001", page["idCodeText"]);
            Assert.Equal("Potato Chips", page["idItemText"]);
            Assert.Equal(new[] { "1", "1", "1", "2.49", "1.20", "40" },
                new[] { page["idSupplierList"], page["idDepartmentList"], page["idCategoryList"], page["idPriceText"], page["idCostText"], page["idQuantityText"] });

            page.Set("idItemText", "Salted Chips").Set("idQuantityText", "41").Click("idSaveButton");
            // Single proves the save updated the row for code 1001, which keeps Id 1, rather than
            // adding a second one.
            var product = site.Rows("Product").Single(r => r["LookupCode"] == "1001");
            Assert.Equal("1", product["Id"]);
            Assert.Equal("Salted Chips", product["Name"]);
            Assert.Equal("41", product["Quantity"]);
            // The price levels and MSRP are not set by this save but must come through it with
            // these values.
            Assert.Equal(new[] { "2.29", "2.19", "1.99", "2.99" }, new[] { "Level1", "Level2", "Level3", "MSRP" }.Select(c => product[c]));
            // The link cost stays 1.10 while the form shows 1.20, so updating an existing product
            // does not copy its cost onto the supplier link.
            Assert.Equal("1.10", site.Row("ProductSupplier", "ProductId", "1")["Cost"]);
        }
    }

    [Fact]
    public void ASaveReadsPriceAndCostAsTheFormShowsThemWhateverTheServerCulture()
    {
        // The config change sets a German server culture, in which a comma is the decimal
        // separator; saving unchanged must still store 2.49 and 1.20.
        using (Site site = new Site(editConfig: config => config.Root.Element("system.web").Element("globalization").SetAttributeValue("culture", "de-DE")))
        {
            site.Browser().Open("EditProduct.aspx?ProductId=1").Click("idSaveButton");
            Assert.Equal(new[] { "2.49", "1.20" }, new[] { "Base", "Cost" }.Select(c => site.Row("Product", "Id", "1")[c]));
        }
    }

    [Fact]
    public void OpensAProductByIdAndAsADialogReturnsTheSavedId()
    {
        using (Site site = new Site())
        {
            Browser browser = site.Browser();
            Assert.Equal("Claw Hammer", browser.Open("EditProduct.aspx?ProductId=7")["idItemText"]);

            browser.Open("SelectPO.aspx");
            // ReturnUrl makes the page act as a dialog: code and supplier are pre-filled from the
            // query, the lookup button is absent and a Cancel button is shown.
            Page page = browser.Open("EditProduct.aspx?ReturnUrl=OrderItem.aspx&LookupCode=4001&SupplierId=1");
            Assert.Equal("4001", page["idCodeText"]);
            Assert.Equal("1", page["idSupplierList"]);
            Assert.False(page.Has("LookupButton"));
            Assert.Contains("value=\"Cancel\"", page.Html);
            page = page.Set("idItemText", "Granola").Click("idSaveButton");
            // After the save the browser lands on the ReturnUrl with the new product's Id in the
            // query, and that page shows the saved name.
            Assert.Equal("OrderItem.aspx", page.Path);
            Assert.Equal("?ProductId=" + site.Row("Product", "LookupCode", "4001")["Id"], page.Uri.Query);
            Assert.Equal("Granola", page["DescriptionText"]);

            // Back goes to the ReturnUrl when one is given and to inventory.htm otherwise.
            page = browser.Open("EditProduct.aspx?ReturnUrl=PhysicalInventory.aspx").Click("idBackButton");
            Assert.Equal("PhysicalInventory.aspx", page.Path);
            Assert.Equal("inventory.htm", browser.Open("EditProduct.aspx").Click("idBackButton").Path);
        }
    }

    [Fact]
    public void LookupReturnsTheChosenProductToTheForm()
    {
        using (Site site = new Site())
        {
            Page page = site.Browser().Open("EditProduct.aspx").Click("LookupButton");
            Assert.Equal("ItemLookup.aspx", page.Path);
            // SelectRow counts from zero, so index 2 is the third product on the first page, Id 3.
            page = page.SelectRow("ProductGrid", 2);
            Assert.Equal("EditProduct.aspx", page.Path);
            Assert.Equal("?ProductId=3", page.Uri.Query);
            Assert.Equal("Cola 12oz", page["idItemText"]);
        }
    }
}
