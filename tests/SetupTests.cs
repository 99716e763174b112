/*
 * Drives the admin setup page through Site after signing in. It checks that the form loads from
 * the seeded setup, customer, release, business-type and bank rows, and from the country and
 * time-zone lists. It also checks that Save, Get Version, Release Notes and Same As Postal work.
 * Getting the setup page first lands on the sign-in form that SignIn posts. A wrong password is
 * expected to leave the browser on the admin default page with an error.
 */
using Xunit;

public class SetupTests
{
    readonly Site site = new Site();

    async Task SignIn(string password = "admin")
    {
        await site.Get("/admin/setup.aspx");
        await site.Post("btnSignIn", ("txtEmail", "admin@localhost"), ("txtPassword", password));
    }

    /// <summary>
    /// Text of the select's option marked selected, or null when none is marked.
    /// </summary>
    string Selected(string id) => site.Field(id).QuerySelector("option[selected]")?.TextContent;

    [Fact]
    public async Task OpenNeedsASignInAndShowsTheSetupRowAndItsLists()
    {
        await SignIn("wrong");
        Assert.Equal("/admin/Default.aspx", site.path);
        Assert.Contains("The email address or password is not correct.", site.page.Body.TextContent);
        await SignIn();
        Assert.Equal("/admin/setup.aspx", site.path);
        Assert.Equal("Acme Trading", site.Field("txtCustomer").GetAttribute("value"));
        Assert.Equal("1.1", Selected("ddVersions"));
        Assert.Equal("1.1", site.Field("txtLatestVersion").GetAttribute("value"));
        Assert.Equal("Retail", Selected("ddlBusinessType"));
        Assert.Equal("South Africa", Selected("ddlCountries"));
        Assert.Equal("ZAR", site.Field("txtCurrencyCode").GetAttribute("value"));
        // Label in the "(UTC+hh:mm) id" form built by utils.TimeZones.
        Assert.Equal("(UTC+02:00) Africa/Johannesburg", Selected("ddlTimeZone"));
        Assert.Equal(13, site.Field("ddlVatPeriodStartMonth").QuerySelectorAll("option").Length);
        Assert.Equal("FNB", Selected("ddlBank"));
    }

    [Fact]
    public async Task SaveStoresTheChangesInSetupAndCustomerAndTakesOnlyAnImageAsLogo()
    {
        await SignIn();
        // A VAT rate that isn't a number must stop the whole save, so the telephone change is not
        // stored either.
        await site.Post("btnSave", ("txtTel", "021 555 0199"), ("txtVatRate", "abc"));
        Assert.Equal(0, Site.Sql("SELECT COUNT(*) FROM pal_Setup WHERE tel = '021 555 0199'"));
        await site.Get("/admin/setup.aspx");
        // A text file given as the logo is ignored, while the rest of the form still saves.
        await site.Post("btnSave", ("radImageUpload", "notes.txt", "text"u8.ToArray()), ("txtTel", "021 555 0100"));
        Assert.Equal(1, Site.Sql("SELECT COUNT(*) FROM pal_Setup WHERE logoUploaded = '' AND tel = '021 555 0100'"));
        // Passing a file makes Post send multipart. A file whose name ends in .png is expected to
        // be taken as the logo, and the bank choice is saved with it.
        await site.Post("btnSave", ("radImageUpload", "logo.png", new byte[] { 137, 80, 78, 71 }), ("ddlBank", "Nedbank"));
        Assert.Contains("your changes were updated successfully.", site.page.Body.TextContent);
        Assert.Equal(1, Site.Sql("SELECT COUNT(*) FROM pal_Customer WHERE code = 'CUST-1' AND tel = '021 555 0100' AND bankName = 'Nedbank'"));
        await site.Get("/admin/setup.aspx");
        // The stored logo name is read from the last segment of the page's img src. It must match
        // the setup row and a file under web/upload/image, four folders above the test's working
        // directory.
        string logo = site.page.QuerySelector("img").GetAttribute("src").Split('/').Last();
        Assert.Equal(1, Site.Sql($"SELECT COUNT(*) FROM pal_Setup WHERE logoUploaded = '{logo}' AND bankName = 'Nedbank'"));
        Assert.True(File.Exists(Path.Combine("..", "..", "..", "..", "web", "upload", "image", logo)));
    }

    [Fact]
    public async Task GetVersionIsRefusedByTheLicenceServer()
    {
        await SignIn();
        // licenceHandler.ValidateLicence returns an oResult whose successful is false, so the page
        // must report the licence as invalid.
        await site.Post("btnGetVersion");
        Assert.Contains("your licence is not valid", site.page.Body.TextContent);
    }

    [Fact]
    public async Task ReleaseNotesOpenTheSelectedVersionInTheModal()
    {
        await SignIn();
        // The chosen version, not the latest, decides the modal's contents, and the page must emit
        // the script call that opens the modal.
        await site.Post("btnReleaseNotes", ("ddVersions", "1.0"));
        Assert.Equal("Version 1.0 Released: 2026-01-15", site.page.QuerySelector("[id$=lblReleasNotesHeading]").TextContent);
        Assert.Equal("First release.", site.page.QuerySelector("[id$=lblReleaseNotes]").TextContent);
        Assert.Contains("$('#modReleaseNotes').modal();", site.page.Body.InnerHtml);
    }

    [Fact]
    public async Task SameAsPostalCopiesThePostalAddress()
    {
        await SignIn();
        // Only the suburb is posted; the street is expected to come from the postal address
        // already on the form.
        await site.Post("btnSameAsPostal", ("txtSuburbName_Postal", "Gardens"));
        Assert.Equal("1 Main Road", site.Field("txtStreetName_Physical").GetAttribute("value"));
        Assert.Equal("Gardens", site.Field("txtSuburbName_Physical").GetAttribute("value"));
    }
}
