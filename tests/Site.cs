/*
 * Acts as a minimal browser for the tests. One HttpClient with a cookie container keeps the site's
 * session across requests. Each response is parsed with AngleSharp into page, and path records the
 * final URL after any redirects. Post rebuilds the current page's form as a browser would, hidden
 * fields included, and overrides the chosen fields. A test must therefore Get a page before
 * posting, and each Post acts on the page the previous call returned.
 */
using System.Net;
using AngleSharp.Dom;
using AngleSharp.Html.Parser;
using MySqlConnector;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

//  A browser's session on the running site: it posts a page's form with its fields as they stand
public class Site
{
    /// <summary>
    /// The PORT environment variable overrides the default port.
    /// </summary>
    static readonly string root = "http://127.0.0.1:" + (Environment.GetEnvironmentVariable("PORT") ?? "8080");
    readonly HttpClient client = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() });
    public IDocument page;
    public string path;

    public static long Sql(string sql)
    {
        using var connection = new MySqlConnection("Server=127.0.0.1;Database=enterprise;User ID=enterprise;Password=enterprise");
        connection.Open();
        // A null from ExecuteScalar (no row) becomes 0; COUNT results come back as long.
        return Convert.ToInt64(new MySqlCommand(sql, connection).ExecuteScalar() ?? 0L);
    }

    async Task<IDocument> Read(HttpResponseMessage response)
    {
        path = response.RequestMessage.RequestUri.AbsolutePath;
        return page = new HtmlParser().ParseDocument(await response.Content.ReadAsStringAsync());
    }

    public async Task<IDocument> Get(string url) => await Read(await client.GetAsync(root + url));

    /// <summary>
    /// Matches the end of the name after a $, so "txtCode" finds a control whose name ends in
    /// $txtCode; returns the first match, or null when none matches.
    /// </summary>
    public IElement Field(string id) => page.QuerySelector($"[name$='${id}']");

    //  The event target of the row's link: the row is found by the text of its first cell
    public string Link(string firstCell, string link) =>
        page.QuerySelectorAll("tr").First(r => r.QuerySelector("td")?.TextContent == firstCell)
            .QuerySelector($"a[id*='_{link}']").GetAttribute("href").Split('\'')[1];

    //  target: a submit button's id, or the full name of the control that posts back
    public async Task<IDocument> Post(string target, params (string id, string value)[] values) => await Post(target, null, values);

    public async Task<IDocument> Post(string target, (string id, string name, byte[] data)? file, params (string id, string value)[] values)
    {
        var form = new List<KeyValuePair<string, string>>();
        foreach (var e in page.QuerySelectorAll("form input, form select, form textarea"))
        {
            string name = e.GetAttribute("name"), type = e.GetAttribute("type");
            // Skips what a browser wouldn't send: unnamed, file and disabled fields, unchecked
            // radio buttons and checkboxes, and selects with no options.
            if (name == null || type == "file" || e.HasAttribute("disabled") || ((type == "radio" || type == "checkbox") && !e.HasAttribute("checked"))
                || (e.TagName == "SELECT" && e.QuerySelector("option") == null)) continue;
            if (type == "submit")
            {
                // Only the pressed submit button is sent, matched by the end of its name.
                if (name.EndsWith("$" + target)) form.Add(new(name, e.GetAttribute("value")));
                continue;
            }
            // A select sends its selected option, or else its first; a textarea has no value
            // attribute, so its text is sent.
            string value = e.TagName == "SELECT" ? (e.QuerySelector("option[selected]") ?? e.QuerySelector("option"))?.GetAttribute("value") : e.GetAttribute("value") ?? e.TextContent;
            // Overrides also match by name suffix, and the first match wins.
            var set = values.Where(v => name.EndsWith("$" + v.id)).ToList();
            // For a control's own postback, target is the control's full name and replaces
            // __EVENTTARGET.
            if (name == "__EVENTTARGET" && target.Contains('$')) value = target;
            form.Add(new(name, set.Count > 0 ? set[0].value : value ?? ""));
        }
        HttpContent content = new FormUrlEncodedContent(form);
        // With a file, the same fields are resent as multipart, and the file goes under the name
        // of the file input, which Field must find on the current page.
        if (file != null)
        {
            var multipart = new MultipartFormDataContent();
            foreach (var pair in form) multipart.Add(new StringContent(pair.Value), pair.Key);
            multipart.Add(new ByteArrayContent(file.Value.data), Field(file.Value.id).GetAttribute("name"), file.Value.name);
            content = multipart;
        }
        // Posts back to the current path, as the form normally does.
        return await Read(await client.PostAsync(root + path, content));
    }
}
