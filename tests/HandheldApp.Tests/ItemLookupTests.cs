/*
 * Exercises the product lookup grid, which shows five rows per page. Its back and next buttons are
 * disabled at the ends of the list. Department and category filters narrow the rows, and choosing
 * a row returns its Id to the page named in ReturnUrl. Codes reads the third cell of each grid
 * row, the lookup code, so assertions can compare pages as plain lists.
 */
using System.Linq;
using Xunit;

public class ItemLookupTests
{
    private static string[] Codes(Page page)
    {
        return page.Grid("ProductGrid").Select(row => row[2]).ToArray();
    }

    [Fact]
    public void PagesByFiveFiltersByDepartmentAndReturnsTheChosenRow()
    {
        using (Site site = new Site())
        {
            Page page = site.Browser().Open("ItemLookup.aspx?ReturnUrl=EditProduct.aspx");
            // The eight seeded products fill the first page and leave three for the second.
            Assert.Equal(new[] { "1001", "1002", "1003", "1004", "1005" }, Codes(page));
            Assert.True(page.Disabled("PageBackButton"));
            page = page.Click("PageNextButton");
            Assert.Equal(new[] { "1006", "2001", "2002" }, Codes(page));
            Assert.True(page.Disabled("PageNextButton"));
            page = page.Click("PageBackButton");
            Assert.Equal("1001", Codes(page)[0]);

            // Changing the department also refills the category list with that department's
            // categories.
            page = page.Click("PageNextButton").Change("DepartmentDropDown", "2");
            Assert.Equal(new[] { "2001", "2002" }, Codes(page));
            Assert.Equal(new[] { "<All Categories>", "Hand Tools" }, page.SelectOptions("CategoryDropDown").Select(o => o.Value));

            Page chosen = page.SelectRow("ProductGrid", 1);
            // Index 1 is the second row, code 2002, whose product Id is 8.
            Assert.Equal("/EditProduct.aspx?ProductId=8", chosen.Uri.PathAndQuery);
            Assert.Equal("Tape Measure", chosen["idItemText"]);
            // Back returns to the ReturnUrl without any query, and without a ReturnUrl it goes to
            // main.htm.
            Assert.Equal("/EditProduct.aspx", page.Click("BackButton").Uri.PathAndQuery);
            Assert.Equal("main.htm", site.Browser().Open("ItemLookup.aspx").Click("BackButton").Path);
        }
    }

    [Fact]
    public void ACategoryTakesThePlaceOfTheDepartmentFilter()
    {
        using (Site site = new Site())
        {
            // Department 1 has more than five products, so Next stays enabled.
            Page page = site.Browser().Open("ItemLookup.aspx?ReturnUrl=EditProduct.aspx").Change("DepartmentDropDown", "1");
            Assert.Equal(new[] { "1001", "1002", "1003", "1004", "1005" }, Codes(page));
            Assert.False(page.Disabled("PageNextButton"));
            // Choosing category 2 leaves only its three products.
            page = page.Change("CategoryDropDown", "2");
            Assert.Equal(new[] { "1003", "1004", "1005" }, Codes(page));
        }
    }
}
