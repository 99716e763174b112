/*
 * Drives the sales items page end to end through Site. Each test loads the page and presses its
 * buttons by posting the form. It then checks both the rendered text and the database rows, using
 * Site.Sql. The tests share one database, so each one uses its own item codes. Tests that change
 * shared tables restore them in finally blocks, so later tests see the seeded state. NewItem shows
 * the order the page needs: load the page, press New, then Save with the fields filled.
 */
using Xunit;

public class ItemsTests
{
    /// <summary>
    /// xUnit builds a new class instance for each test, so every test gets its own Site and cookie
    /// session.
    /// </summary>
    readonly Site site = new Site();

    /// <summary>
    /// type "2" is the value posted for ddItemTypes; the listing test expects such an item to show
    /// the type Service.
    /// </summary>
    async Task NewItem(string code, string type = "2")
    {
        await site.Get("/sales/items.aspx");
        await site.Post("btnNewItem");
        await site.Post("btnSave", ("txtCode", code), ("txtDescription", code + " description"), ("ddItemTypes", type), ("txtSellPriceExcl", "100"));
    }

    [Fact]
    public async Task NewItemOpensAnEmptyEditableFormAndSaveInsertsIt()
    {
        await site.Get("/sales/items.aspx");
        await site.Post("btnNewItem");
        // A missing value attribute is treated as empty.
        Assert.Equal("", site.Field("txtCode").GetAttribute("value") ?? "");
        Assert.False(site.Field("txtCode").HasAttribute("disabled"));
        await NewItem("NEW-1");
        Assert.Contains("your Item was created successfully.", site.page.Body.TextContent);
        Assert.Equal(1, Site.Sql("SELECT COUNT(*) FROM pal_SalesItem WHERE code = 'NEW-1' AND itemType = 2 AND SellPriceExcl = 100"));
        // With every type inactive, the type list has no options, so Site.Post leaves the select
        // out of the form; Save is then expected to store nothing.
        Site.Sql("UPDATE pal_SalesItemType SET isActive = 0");
        try
        {
            await site.Get("/sales/items.aspx");
            await site.Post("btnNewItem");
            await site.Post("btnSave", ("txtCode", "NOTYPE-1"));
            Assert.Equal(0, Site.Sql("SELECT COUNT(*) FROM pal_SalesItem WHERE code = 'NOTYPE-1'"));
        }
        finally { Site.Sql("UPDATE pal_SalesItemType SET isActive = 1 WHERE itemType <> 'Discontinued'"); }
    }

    [Fact]
    public async Task ListShowsItemsWithTheirTypeNamesAndCancelReturnsToIt()
    {
        await NewItem("LIST-1");
        await site.Post("btnCancel");
        // After Cancel the list is back. The new item's row is found by its code in the first
        // cell, and the missing Save button shows the form has closed.
        var row = site.page.QuerySelectorAll("tr").First(r => r.QuerySelector("td")?.TextContent == "LIST-1");
        Assert.Contains("Service", row.TextContent);
        Assert.Null(site.Field("btnSave"));
    }

    [Fact]
    public async Task SecondItemWithTheSameCodeIsRefused()
    {
        await NewItem("DUP-1");
        // The second Save with the same code must be refused, leaving exactly one row.
        await NewItem("DUP-1");
        Assert.Contains("An Item with this code already exists on the system", site.page.Body.TextContent);
        Assert.Equal(1, Site.Sql("SELECT COUNT(*) FROM pal_SalesItem WHERE code = 'DUP-1'"));
    }

    [Fact]
    public async Task EditFillsTheFormAndSaveStoresTheChange()
    {
        await NewItem("EDIT-1");
        await site.Get("/sales/items.aspx");
        // Link gives the postback target of the row's edit link, which Post sends as
        // __EVENTTARGET.
        await site.Post(site.Link("EDIT-1", "lnkEdit"));
        Assert.Equal("EDIT-1 description", site.Field("txtDescription").GetAttribute("value"));
        // In edit mode the code box is disabled, so Post leaves it out and the code can't change.
        Assert.True(site.Field("txtCode").HasAttribute("disabled"));
        await site.Post("btnSave", ("txtDescription", "changed"));
        Assert.Contains("your changes were updated successfully.", site.page.Body.TextContent);
        Assert.Equal(1, Site.Sql("SELECT COUNT(*) FROM pal_SalesItem WHERE code = 'EDIT-1' AND description = 'changed'"));
    }

    [Fact]
    public async Task RemoveDeletesTheItemAndItsTariffRates()
    {
        await NewItem("DEL-1");
        await NewItem("DEL-2");
        // Two tariff rates whose procedureCode is the item's code; removing the item must delete
        // them as well.
        Site.Sql("INSERT INTO pal_TariffRate (procedureCode) VALUES ('DEL-1'), ('DEL-1')");
        await site.Get("/sales/items.aspx");
        await site.Post(site.Link("DEL-1", "lnkRemove"));
        Assert.Contains("the selected Item was deleted successfully.", site.page.Body.TextContent);
        // The second removal is posted from the page the first one returned.
        await site.Post(site.Link("DEL-2", "lnkRemove"));
        // Both counts must be zero, so their sum must be zero.
        Assert.Equal(0, Site.Sql("SELECT COUNT(*) FROM pal_SalesItem WHERE code LIKE 'DEL-%'") + Site.Sql("SELECT COUNT(*) FROM pal_TariffRate WHERE procedureCode = 'DEL-1'"));
    }

    [Fact]
    public async Task SellPricesFollowEachOtherAtTheSetupVatRate()
    {
        await site.Get("/sales/items.aspx");
        await site.Post("btnNewItem");
        // The two price boxes post back when they change. Passing a box's full name as the target
        // makes Post put it in __EVENTTARGET, as that postback would.
        string excl = site.Field("txtSellPriceExcl").GetAttribute("name"), incl = site.Field("txtSellPriceIncl").GetAttribute("name");
        await site.Post(excl, ("txtSellPriceExcl", "100"));
        // 100 excl to 115.00 incl, and 230 incl to 200.00 excl, both fit a rate of 15: 100 × 115 /
        // 100 and 230 × 100 / 115.
        Assert.Equal("115.00", site.Field("txtSellPriceIncl").GetAttribute("value"));
        await site.Post(incl, ("txtSellPriceIncl", "230"));
        Assert.Equal("200.00", site.Field("txtSellPriceExcl").GetAttribute("value"));
        Site.Sql("UPDATE pal_Setup SET vatRegistered = 0");
        try
        {
            await site.Post(excl, ("txtSellPriceExcl", "100"));
            // With VAT registration off, the inclusive box takes the exclusive text unchanged:
            // "100", not "100.00".
            Assert.Equal("100", site.Field("txtSellPriceIncl").GetAttribute("value"));
        }
        finally { Site.Sql("UPDATE pal_Setup SET vatRegistered = 1"); }
    }

    [Fact]
    public async Task ItemTypeListHoldsTheActiveTypes()
    {
        await site.Get("/sales/items.aspx");
        await site.Post("btnNewItem");
        var types = site.Field("ddItemTypes").QuerySelectorAll("option").Select(o => o.TextContent);
        // Only the active types, in this order, so the type turned off in the seed data is absent.
        Assert.Equal(new[] { "Product", "Service" }, types);
    }
}
