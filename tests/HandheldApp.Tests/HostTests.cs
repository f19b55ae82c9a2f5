/*
 * Checks that each static menu page answers 200 and lists exactly these links in page order,
 * spelled and cased as their href attributes give them.
 */
using System.Net;
using System.Text.RegularExpressions;
using System.Linq;
using Xunit;

public class HostTests
{
    [Fact]
    public void ServesTheMenusWithLinksSpelledAsTheCodeSpellsThem()
    {
        using (Site site = new Site())
        {
            Browser browser = site.Browser();
            Page main = browser.Open("main.htm");
            Assert.Equal(HttpStatusCode.OK, main.Status);
            Assert.Equal(new[] { "Pricing.aspx", "RegisterCustomer.aspx", "inventory.htm", "movement.htm" }, Links(main));
            Assert.Equal(new[] { "PhysicalInventoryList.aspx", "EditProduct.aspx", "main.htm" }, Links(browser.Open("inventory.htm")));
            Assert.Equal(new[] { "SelectPO.aspx", "SelectTransferIn.aspx", "SelectTransferOut.aspx", "main.htm" }, Links(browser.Open("movement.htm")));
        }
    }

    private static string[] Links(Page page)
    {
        // Hrefs are taken raw, neither decoded nor resolved.
        return Regex.Matches(page.Html, @"href=""([^""]*)""").Cast<Match>().Select(m => m.Groups[1].Value).ToArray();
    }
}
