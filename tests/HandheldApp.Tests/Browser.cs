/*
 * Gives tests a scripted browser. Browser holds one HttpClient whose cookie container carries the
 * session between requests. Each GET or POST blocks on its result and wraps the final response in
 * a Page. Page parses the served HTML with regular expressions into posted field values, disabled
 * names and check box values. A test edits those values, then posts them back to the same path and
 * query through the Browser, which returns the next Page. Tests therefore chain calls: Open, then
 * Set or Check, then Click, Change or PostBack, then read fields, text, grids or alerts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;

/// <summary>A client that keeps the session cookie and follows redirects, as a browser does.</summary>
public sealed class Browser
{
    /// <summary>
    /// Each Browser has its own cookie container, so two Browsers on one site hold two separate
    /// sessions.
    /// </summary>
    private readonly HttpClient client;

    public Browser(string baseUrl)
    {
        client = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() })
        {
            BaseAddress = new Uri(baseUrl),
        };
    }

    public Page Open(string path)
    {
        return Read(client.GetAsync(path).Result);
    }

    internal Page Post(string path, Dictionary<string, string> fields)
    {
        return Read(client.PostAsync(path, new FormUrlEncodedContent(fields)).Result);
    }

    private Page Read(HttpResponseMessage answer)
    {
        // RequestMessage is the last request the handler sent, so after a followed redirect Uri is
        // where the browser ended up, not the path it asked for.
        return new Page(this, answer.RequestMessage.RequestUri, answer.StatusCode, answer.Content.ReadAsStringAsync().Result);
    }
}

/// <summary>A page as served, and its form posted back as a browser would post it.</summary>
public sealed class Page
{
    private readonly Browser browser;
    private readonly Dictionary<string, string> fields = new Dictionary<string, string>();
    private readonly HashSet<string> disabled = new HashSet<string>();
    private readonly Dictionary<string, string> checkValues = new Dictionary<string, string>();
    public readonly Uri Uri;
    public readonly HttpStatusCode Status;
    public readonly string Html;

    public Page(Browser browser, Uri uri, HttpStatusCode status, string html)
    {
        this.browser = browser;
        Uri = uri;
        Status = status;
        Html = html;
        // The tag pattern steps over quoted attribute values, so a '>' inside quotes does not end
        // the tag.
        foreach (Match input in Regex.Matches(html, @"<input\b(?:[^>""]|""[^""]*"")*>"))
        {
            string name = Attribute(input.Value, "name");
            string type = Attribute(input.Value, "type") ?? "text";
            if (name == null)
                continue;
            // Every named check box remembers its value, or "on" when it has none, whether ticked
            // or not, so Check can tick it later.
            if (type == "checkbox")
                checkValues[name] = WebUtility.HtmlDecode(Attribute(input.Value, "value") ?? "on");
            // Only the form disabled="disabled" is recognised.
            if (input.Value.Contains("disabled=\"disabled\""))
                disabled.Add(name);
            // A check box posts only when it carries checked="checked". No submit button posts
            // here, since Click adds only the pressed one. Every other input posts its value, or
            // "" when it has none. For example, an unticked box named a appears only in
            // checkValues; ticked, it also sets fields["a"] to "on".
            if (type == "checkbox" ? input.Value.Contains("checked=\"checked\"") : type != "submit")
                fields[name] = WebUtility.HtmlDecode(Attribute(input.Value, "value") ?? (type == "checkbox" ? "on" : ""));
        }
        foreach (Match select in Regex.Matches(html, @"<select\b[^>]*>(.*?)</select>", RegexOptions.Singleline))
        {
            string name = Attribute(select.Value, "name");
            List<string> values = Options(select.Groups[1].Value).Select(o => o.Key).ToList();
            // This finds a selected option only when selected comes right before value in exactly
            // this form. Otherwise the first option's value is used.
            Match chosen = Regex.Match(select.Groups[1].Value, @"<option selected=""selected"" value=""([^""]*)""");
            if (select.Value.Contains("disabled=\"disabled\""))
                disabled.Add(name);
            // A select with no options posts nothing.
            if (values.Count > 0)
                fields[name] = chosen.Success ? WebUtility.HtmlDecode(chosen.Groups[1].Value) : values[0];
        }
    }

    /// <summary>The page's path, without the query.</summary>
    public string Path { get { return Uri.AbsolutePath.TrimStart('/'); } }

    /// <summary>The value that a field shows, or null for a check box that is not ticked.</summary>
    public string this[string name]
    {
        // Null stands both for an unticked check box and for a name the page does not have.
        get { string value; return fields.TryGetValue(name, out value) ? value : null; }
    }

    public bool Disabled(string name) { return disabled.Contains(name); }

    public Page Set(string name, string value)
    {
        // Null removes the field, so it is not posted at all; this is how an unticked box is held.
        if (value == null) fields.Remove(name); else fields[name] = value;
        return this;
    }

    /// <summary>Ticks or clears a check box, which then posts its value as a browser's would.</summary>
    public Page Check(string name, bool on)
    {
        Assert(checkValues.ContainsKey(name), name + " is no check box");
        return Set(name, on ? checkValues[name] : null);
    }

    /// <summary>Presses a button.</summary>
    public Page Click(string button)
    {
        Assert(!disabled.Contains(button), button + " is disabled");
        // Only a submit input whose type comes right before its name is found.
        Assert(Html.Contains("<input type=\"submit\" name=\"" + button + "\""), button + " is not on the page");
        Dictionary<string, string> posted = Posted();
        // The pressed button posts under its name with "x", so the server sees which button was
        // pressed.
        posted[button] = "x";
        return browser.Post(Uri.PathAndQuery.TrimStart('/'), posted);
    }

    /// <summary>Posts back as the auto-postback control does once its value changed.</summary>
    public Page Change(string name, string value)
    {
        Set(name, value);
        // The control's own name becomes __EVENTTARGET, as a WebForms auto-postback sends it.
        return PostBack(name, "");
    }

    public Page PostBack(string target, string argument)
    {
        Dictionary<string, string> posted = Posted();
        posted["__EVENTTARGET"] = target;
        posted["__EVENTARGUMENT"] = argument;
        return browser.Post(Uri.PathAndQuery.TrimStart('/'), posted);
    }

    /// <summary>A browser posts no disabled field.</summary>
    private Dictionary<string, string> Posted()
    {
        // This is a copy, so the keys that Click and PostBack add never stay in this page's
        // fields.
        return fields.Where(f => !disabled.Contains(f.Key)).ToDictionary(f => f.Key, f => f.Value);
    }

    /// <summary>Clicks the select link of a grid's row (0 for the first row of data).</summary>
    public Page SelectRow(string grid, int row)
    {
        // The grid name goes into the pattern as given. &#39; is the encoded quote. Only targets
        // whose link reads exactly Select with an empty argument count, in page order. So row 1 is
        // the second Select link.
        List<string> targets = Regex.Matches(Html, @"__doPostBack\(&#39;(" + grid + @"\$[^&]*)&#39;").Cast<Match>()
            .Select(m => m.Groups[1].Value).Where(t => Html.Contains("<a href=\"javascript:__doPostBack(&#39;" + t + "&#39;,&#39;&#39;)\">Select</a>")).ToList();
        Assert(row < targets.Count, grid + " has no row " + row);
        return PostBack(targets[row], "");
    }

    /// <summary>The text inside the element with that id.</summary>
    public string Text(string id)
    {
        // The backreference makes the element end at the first closing tag with the same name.
        Match element = Regex.Match(Html, @"<(\w+)[^>]*\bid=""" + id + @"""[^>]*>(.*?)</\1>", RegexOptions.Singleline);
        Assert(element.Success, id + " is not on the page");
        // Inner tags are stripped and entities decoded before trimming.
        return WebUtility.HtmlDecode(Regex.Replace(element.Groups[2].Value, "<[^>]*>", "")).Trim();
    }

    /// <summary>
    /// This only checks that an element with this id is on the page.
    /// </summary>
    public bool Has(string id) { return Regex.IsMatch(Html, @"\bid=""" + id + @""""); }

    /// <summary>A select's options, value to text.</summary>
    public List<KeyValuePair<string, string>> SelectOptions(string selectName)
    {
        Match select = Regex.Match(Html, @"<select\b[^>]*name=""" + selectName + @"""[^>]*>(.*?)</select>", RegexOptions.Singleline);
        Assert(select.Success, selectName + " is not on the page");
        return Options(select.Groups[1].Value);
    }

    private static List<KeyValuePair<string, string>> Options(string html)
    {
        // Only options with a value attribute are listed, in page order.
        return Regex.Matches(html, @"<option[^>]*value=""([^""]*)""[^>]*>([^<]*)</option>").Cast<Match>()
            .Select(m => new KeyValuePair<string, string>(WebUtility.HtmlDecode(m.Groups[1].Value), WebUtility.HtmlDecode(m.Groups[2].Value)))
            .ToList();
    }

    /// <summary>The messages of the alerts and confirms that the page's scripts raise.</summary>
    public List<string> Alerts
    {
        // Only single-quoted messages are found. Escapes stay as written, so alert('It\'s') yields
        // It\'s.
        get { return Regex.Matches(Html, @"(?:alert|confirm)\('((?:[^'\\]|\\.)*)'\)").Cast<Match>().Select(m => m.Groups[1].Value).ToList(); }
    }

    /// <summary>The rows of a data grid, each its cells' text.</summary>
    public List<List<string>> Grid(string id)
    {
        Match table = Regex.Match(Html, @"<table[^>]*\bid=""" + id + @"""[^>]*>(.*?)</table>", RegexOptions.Singleline);
        Assert(table.Success, id + " is not on the page");
        // Skip(1) drops the first row as the header.
        return Regex.Matches(table.Groups[1].Value, @"<tr[^>]*>(.*?)</tr>", RegexOptions.Singleline).Cast<Match>().Skip(1)
            .Select(row => Regex.Matches(row.Groups[1].Value, @"<td[^>]*>(.*?)</td>", RegexOptions.Singleline).Cast<Match>()
                .Select(cell => WebUtility.HtmlDecode(Regex.Replace(cell.Groups[1].Value, "<[^>]*>", "")).Trim()).ToList())
            .Where(cells => cells.Count > 1).ToList();
    }

    private static string Attribute(string tag, string name)
    {
        Match match = Regex.Match(tag, @"\b" + name + @"=""([^""]*)""");
        return match.Success ? match.Groups[1].Value : null;
    }

    private void Assert(bool condition, string message)
    {
        if (!condition)
            throw new InvalidOperationException(message + " (" + Uri + ")\n" + Html);
    }
}
