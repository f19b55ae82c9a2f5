/*
 * Walks the customer registration wizard: a names and contacts page, an address page and a groups
 * page, with Finish on each to save at once. The tests check when Next and Finish become enabled
 * and that Back from the first page saves nothing. They also check that typed values survive
 * moving between pages in both directions. Group memberships must be saved against the new
 * customer's Id. The seeded store holds one customer, so a new customer gets Id 2.
 */
using System.Linq;
using System.Xml.Linq;
using Xunit;

public class RegistrationTests
{
    [Fact]
    public void NextAndFinishWaitForBothNamesOrAnEmail()
    {
        using (Site site = new Site())
        {
            Page page = site.Browser().Open("RegisterCustomer.aspx");
            Assert.True(page.Disabled("idNextButton") && page.Disabled("idFinishButton"));
            page = page.Change("idPhoneText", "555-0199");
            // A phone number alone does not enable either button.
            Assert.True(page.Disabled("idNextButton") && page.Disabled("idFinishButton"));
            page = page.Change("idFirstText", "Bo");
            // One name is not enough; both names or an email are needed.
            Assert.True(page.Disabled("idNextButton"));
            page = page.Change("idLastText", "Diaz");
            Assert.False(page.Disabled("idNextButton") || page.Disabled("idFinishButton"));
            // Set clears the first name without a round trip, then Change on the last name posts
            // both blanks.
            page = page.Set("idFirstText", "").Change("idLastText", "");
            Assert.True(page.Disabled("idNextButton"));
            page = page.Change("idEmailText", "bo@example.com");
            Assert.False(page.Disabled("idNextButton") || page.Disabled("idFinishButton"));
        }
    }

    [Fact]
    public void FinishOnTheNamePageSavesTheCustomerAndBackSavesNothing()
    {
        using (Site site = new Site())
        {
            Browser browser = site.Browser();
            // Back from the first page goes to main.htm, and the customer table still holds only
            // its seeded row.
            Assert.Equal("main.htm", browser.Open("RegisterCustomer.aspx").Change("idFirstText", "Cy").Click("idBackButton").Path);
            Assert.Single(site.Rows("Customer"));

            Page page = browser.Open("RegisterCustomer.aspx").Set("idFirstText", "Bo").Set("idLastText", "Diaz")
                .Set("idEmailText", "bo@example.com").Change("idPhoneText", "555-0199").Click("idFinishButton");
            Assert.Equal("main.htm", page.Path);
            var customer = site.Row("Customer", "LastName", "Diaz");
            Assert.Equal(new[] { "Bo", "bo@example.com", "555-0199" }, new[] { customer["FirstName"], customer["EMail"], customer["Phone"] });
            // Opening the page again starts empty, so a finished registration leaves nothing on
            // the form.
            Assert.Equal("", browser.Open("RegisterCustomer.aspx")["idFirstText"]);
        }
    }

    [Fact]
    public void TheAddressPageKeepsWhatWasTypedBothWaysAndFinishSavesIt()
    {
        using (Site site = new Site())
        {
            Page page = site.Browser().Open("RegisterCustomer.aspx").Set("idFirstText", "Bo").Change("idLastText", "Diaz").Click("idNextButton");
            Assert.Equal("CustomerAddress.aspx", page.Path);
            // Back keeps the names typed earlier, and Next again restores the address typed before
            // leaving.
            page = page.Set("idAddressText1", "9 Oak Lane").Set("idCityText", "Dover").Click("idBackButton");
            Assert.Equal("RegisterCustomer.aspx", page.Path);
            Assert.Equal("Diaz", page["idLastText"]);
            page = page.Click("idNextButton");
            Assert.Equal("9 Oak Lane", page["idAddressText1"]);
            page = page.Set("idStateText", "DE").Set("idZipText", "19901").Set("idCountryText", "USA").Click("idFinishButton");
            Assert.Equal("main.htm", page.Path);
            var customer = site.Row("Customer", "LastName", "Diaz");
            Assert.Equal(new[] { "9 Oak Lane", "Dover", "DE", "19901", "USA" },
                new[] { "Address1", "City", "State", "Zip", "Country" }.Select(c => customer[c]));
        }
    }

    [Fact]
    public void TheGroupsPageSavesTheCheckedMembershipsWithTheNewCustomersId()
    {
        using (Site site = new Site())
        {
            // With only an email, Next twice reaches the groups page, which repeats the email and
            // lists the subscriber groups.
            Page page = site.Browser().Open("RegisterCustomer.aspx").Change("idEmailText", "eve@example.com")
                .Click("idNextButton").Click("idNextButton");
            Assert.Equal("CustomerGroups.aspx", page.Path);
            Assert.Equal("eve@example.com", page["idEmailText"]);
            Assert.Contains("Weekly Specials", page.Html);
            // The box at index 1 stays checked after Back and Next, while index 0 was never
            // checked and reads null.
            page = page.Check("idGroupCheckBoxList$1", true).Click("idBackButton").Click("idNextButton");
            Assert.Null(page["idGroupCheckBoxList$0"]);
            Assert.NotNull(page["idGroupCheckBoxList$1"]);
            // The email changed on the groups page is the one saved.
            Assert.Equal("main.htm", page.Set("idEmailText", "eve@example.org").Click("idFinishButton").Path);

            string id = site.Row("Customer", "EMail", "eve@example.org")["Id"];
            Assert.Equal("2", id);
            var membership = site.Row("GroupMembership", "PartyId", id);
            // GroupId 2 is the group behind box index 1; two rows in all means the seeded
            // membership plus this one.
            Assert.Equal(new[] { "2", "1" }, new[] { membership["GroupId"], membership["MembershipState"] });
            Assert.Equal(2, site.Rows("GroupMembership").Count);
        }
    }

    [Fact]
    public void WithNoSubscriberGroupsTheCustomerIsSavedAtOnce()
    {
        // With no subscriber groups the wizard skips the groups page, so the second Next saves and
        // returns to main.htm.
        using (Site site = new Site(store => store.Root.Elements("SubscriberGroup").Remove()))
        {
            Page page = site.Browser().Open("RegisterCustomer.aspx").Change("idEmailText", "eve@example.com")
                .Click("idNextButton").Click("idNextButton");
            Assert.Equal("main.htm", page.Path);
            Assert.Equal("2", site.Row("Customer", "EMail", "eve@example.com")["Id"]);
        }
    }
}
