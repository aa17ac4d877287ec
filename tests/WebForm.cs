/*
 * Every request goes through Send, which keeps the response and its HTML and rebuilds Fields from
 * that HTML. Fields therefore mirrors the last page's form plus whatever a test sets afterward.
 * Post copies Fields, marks the pressed control, and submits to the form's action resolved against
 * the last request's URI. Get or SignIn must therefore run before the first Post.
 */
using System.Net;
using System.Text.RegularExpressions;

// A browser for the Web Forms site: keeps cookies, reads the form's fields and posts it back.
public class WebForm
{
    private readonly HttpClient client;
    public HttpResponseMessage Response;
    public string Html = "";
    public Dictionary<string, string> Fields = new();

    public WebForm(bool followRedirects = true)
    {
        var handler = new HttpClientHandler { CookieContainer = new CookieContainer(), AllowAutoRedirect = followRedirects };
        client = new HttpClient(handler) { BaseAddress = new Uri("http://localhost:8080/") };
    }

    public Task Get(string path) => Send(new HttpRequestMessage(HttpMethod.Get, path));

    // Posts the form as the browser does when the named button is pressed or the named AutoPostBack control changes.
    public Task Post(string name)
    {
        var form = new Dictionary<string, string>(Fields);
        var button = Regex.Match(Html, $"<input type=\"submit\" name=\"{name}\" value=\"([^\"]*)\"");
        // A matching submit input is posted as the pressed button with its value. Otherwise the
        // name goes into __EVENTTARGET, as the Web Forms postback script does for AutoPostBack
        // controls.
        if (button.Success)
            form[name] = WebUtility.HtmlDecode(button.Groups[1].Value);
        else
            form["__EVENTTARGET"] = name;
        var action = WebUtility.HtmlDecode(Regex.Match(Html, "<form[^>]* action=\"([^\"]*)\"").Groups[1].Value);
        // A relative action such as "./POS_RPT1.aspx?Sel=CHART_RPT1" resolves against the page
        // that was actually served, including after a redirect.
        var uri = new Uri(Response.RequestMessage.RequestUri, action);
        return Send(new HttpRequestMessage(HttpMethod.Post, uri) { Content = new FormUrlEncodedContent(form) });
    }

    private async Task Send(HttpRequestMessage request)
    {
        Response = await client.SendAsync(request);
        Html = await Response.Content.ReadAsStringAsync();
        Fields.Clear();
        foreach (Match input in Regex.Matches(Html, "<input[^>]*>"))
        {
            var a = Attributes(input.Value);
            // Submit inputs are left to Post. Checkboxes are kept only when checked, and a
            // checkbox without a value posts "on" as browsers do.
            if (a.ContainsKey("name") && a.GetValueOrDefault("type") != "submit" && (a.GetValueOrDefault("type") != "checkbox" || a.ContainsKey("checked")))
                Fields[a["name"]] = a.GetValueOrDefault("value", "on");
        }
        foreach (Match select in Regex.Matches(Html, "<select([^>]*)>(.*?)</select>", RegexOptions.Singleline))
        {
            var a = Attributes(select.Groups[1].Value);
            // The pattern expects selected="selected" before value. A select without such an
            // option, or one that is disabled, contributes no field.
            var selected = Regex.Match(select.Groups[2].Value, "<option selected=\"selected\" value=\"([^\"]*)\"");
            if (!a.ContainsKey("disabled") && selected.Success)
                Fields[a["name"]] = WebUtility.HtmlDecode(selected.Groups[1].Value);
        }
    }

    public static Dictionary<string, string> Attributes(string tag) =>
        Regex.Matches(tag, "([\\w-]+)=\"([^\"]*)\"").ToDictionary(m => m.Groups[1].Value, m => WebUtility.HtmlDecode(m.Groups[2].Value));

    public async Task SignIn(string userId)
    {
        // Loads the main page first so Post has its form HTML and a request URI to resolve
        // against.
        await Get("MainPage.aspx");
        Fields["txtUSERID"] = userId;
        await Post("btnLOGIN");
    }
}
