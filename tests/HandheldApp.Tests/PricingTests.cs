/*
 * Checks the price lookup page. A changed code posts back and fills the product name and five
 * prices as dollar amounts. The search button does the same. An empty or unknown code blanks the
 * fields, and Back returns to the main menu.
 */
using System.Xml.Linq;
using Xunit;

public class PricingTests
{
    [Fact]
    public void ACodeShowsItsNameAndPricesAndBackReturnsToTheMainMenu()
    {
        using (Site site = new Site())
        {
            Page page = site.Browser().Open("Pricing.aspx").Change("idCodeText", "1001");
            Assert.Equal("Potato Chips", page["idProductName"]);
            Assert.Equal(new[] { "$2.49", "$2.29", "$2.19", "$1.99", "$2.99" },
                new[] { page["idBasePriceText"], page["idPriceAText"], page["idPriceBText"], page["idPriceCText"], page["idMSRPText"] });

            // Set alone posts nothing, so the search button makes the lookup.
            page = page.Set("idCodeText", "2001").Click("idSearchButton");
            Assert.Equal("Claw Hammer", page["idProductName"]);
            Assert.Equal("$14.99", page["idBasePriceText"]);

            page = page.Change("idCodeText", "");
            Assert.Equal("", page["idProductName"]);
            Assert.Equal("", page["idBasePriceText"]);

            // A known code is looked up first, so the blanking shows it is the unknown code that
            // clears the fields.
            page = page.Change("idCodeText", "1001").Change("idCodeText", "no-such-code");
            Assert.Equal("", page["idProductName"]);
            Assert.Equal("", page["idMSRPText"]);

            page = page.Click("idBackButton");
            Assert.Equal("main.htm", page.Path);
            Assert.Equal(System.Net.HttpStatusCode.OK, page.Status);
        }
    }

    [Fact]
    public void AnAliasIsUsedOnlyWhenNoProductHasTheCode()
    {
        // An alias that is also another product's code.
        using (Site site = new Site(store => store.Root.Add(XElement.Parse(
            "<ProductAlias><Id>9</Id><Alias>1002</Alias><ProductId>1</ProductId></ProductAlias>"))))
        {
            // 1002 is Pretzels' own code, and it wins over the alias pointing to product 1.
            Page page = site.Browser().Open("Pricing.aspx").Change("idCodeText", "1002");
            Assert.Equal("Pretzels", page["idProductName"]);
            // An alias with no matching code still resolves.
            page = page.Change("idCodeText", "CHIPS");
            Assert.Equal("Potato Chips", page["idProductName"]);
        }
    }
}
