/*
 * End-to-end tests that drive the POS_RPT1 product-ranking report over HTTP through WebForm. They
 * sign in as a head-office user ("hq"), as a store user ("s01") and as a user expected to lack the
 * menu ("nobody"). The static constructor reseeds the January 2001 sales before the tests run, and
 * every expected number below is derived from those rows. Query fills the search fields and
 * presses btnQUERY. Points and Options scrape chart rows and dropdown options from the returned
 * HTML.
 */
using System.Net;
using System.Text.RegularExpressions;
using MySqlConnector;
using Xunit;

public class ReportTests
{
    static ReportTests()
    {
        // January 2001: store 01 sells P01..P12, amount 100..1200 and quantity 12..1; store 02 sells P01 for 2000.
        var rows = string.Join(",", Enumerable.Range(1, 12).Select(i => $"('01','2001-01-05','A{i:00}','P{i:00}','C',{13 - i},{i * 100})"));
        using var conn = new MySqlConnection("Server=localhost;Database=dbo;User ID=pos;Password=pos");
        conn.Open();
        // Deleting the January 2001 rows first keeps repeated runs from adding the same sales
        // twice.
        new MySqlCommand("delete from POS_saledat where SALEDT between '2001-01-01' and '2001-01-31';" +
            $"insert into POS_saledat values {rows}, ('02','2001-01-06','A01','P01','C',1,2000)", conn).ExecuteNonQuery();
    }

    static async Task<WebForm> Query(string user, string sort = "前10", string store = "01; 台北店", string begin = "2001/01/01", string end = "2001/01/31")
    {
        var form = new WebForm();
        await form.SignIn(user);
        form.Fields["cbSORT"] = sort;
        form.Fields["cbCOMNO"] = store;
        form.Fields["deBEGDT"] = begin;
        form.Fields["deENDDT"] = end;
        await form.Post("btnQUERY");
        return form;
    }

    // A chart series' points as "argument=written value", in order.
    static List<string> Points(WebForm form, string series) =>
        Regex.Matches(Regex.Match(form.Html, $"<caption>{series}</caption>(.*?)</table>").Groups[1].Value, "<tr><td>(.*?)</td>.*?<td>(.*?)</td></tr>")
            .Select(m => m.Groups[1].Value + "=" + m.Groups[2].Value).ToList();

    /// <summary>
    /// Builds the expected lines in the format Points returns. For example, Ranks([3], i =&gt; i *
    /// 100) yields "P03=300".
    /// </summary>
    static IEnumerable<string> Ranks(IEnumerable<int> products, Func<int, int> value) => products.Select(i => $"P{i:00}={value(i)}");

    static string Select(WebForm form, string id) => Regex.Match(form.Html, $"<select[^>]* name=\"{id}\".*?</select>", RegexOptions.Singleline).Value;

    static IEnumerable<string> Options(WebForm form, string id) =>
        Regex.Matches(Select(form, id), "<option[^>]*>(.*?)</option>").Select(m => m.Groups[1].Value);

    [Fact]
    public async Task HeadOfficeOpensTheReportForAnyStore()
    {
        var form = new WebForm();
        await form.SignIn("hq");
        Assert.Contains("商品排行統計", form.Html);
        Assert.Equal(new[] { "01; 台北店", "02; 台中店", "99; 全部門市", "98; 全部門市依門市" }, Options(form, "cbCOMNO"));
        // Head office gets the store-user dropdown disabled, and WebForm never posts disabled
        // selects.
        Assert.Matches("^<select[^>]* disabled=", Select(form, "cbNO_STORE"));
        var today = DateTime.Now.ToString("yyyy/MM/dd");
        Assert.Equal(today, form.Fields["deBEGDT"]);
        Assert.Equal(today, form.Fields["deENDDT"]);
    }

    [Fact]
    public async Task StoreUserSeesOnlyTheirStore()
    {
        var form = new WebForm();
        await form.SignIn("s01");
        Assert.Matches("^<select[^>]*display:none", Select(form, "cbCOMNO"));
        Assert.Equal(new[] { "台北店" }, Options(form, "cbNO_STORE"));
    }

    [Fact]
    public async Task UserWithoutTheMenuOrRequestWithoutSelIsSentToMainPage()
    {
        // One case is a user without the menu; the other is hq requesting the page without Sel.
        // Redirects are not followed, so the 302 and its Location can be checked.
        foreach (var (user, path) in new[] { ("nobody", "POS_RPT1.aspx?Sel=CHART_RPT1"), ("hq", "POS_RPT1.aspx") })
        {
            var form = new WebForm(followRedirects: false);
            await form.SignIn(user);
            await form.Get(path);
            Assert.Equal(HttpStatusCode.Found, form.Response.StatusCode);
            Assert.EndsWith("/MainPage.aspx?Sel=CHART_RPT1", form.Response.Headers.Location.OriginalString);
        }
    }

    [Fact]
    public async Task AmountRankingTopAndLastTenWithTheirShare()
    {
        var form = await Query("hq");
        Assert.Contains("金額(7800)", form.Html);
        // The top ten by amount runs from P12 down to P03 (1200 down to 300). Their quantities run
        // from 1 up to 10.
        Assert.Equal(Ranks(Enumerable.Range(3, 10).Reverse(), i => i * 100), Points(form, "金額"));
        Assert.Equal(Ranks(Enumerable.Range(3, 10).Reverse(), i => 13 - i), Points(form, "數量"));

        // The share chart and back come from the drawn charts: a date range with no sales is not queried.
        form.Fields["deBEGDT"] = form.Fields["deENDDT"] = "2000/01/01";
        await form.Post("ASPxButton2");
        // The top ten amount to 7800 − 100 − 200 = 7500. That is 7500/7800 ≈ 96.2%, shown as 96.
        // The remaining 300/7800 ≈ 3.8% is shown as 4.
        Assert.Equal(new[] { "金額前10占比=96", "其他=4" }, Points(form, "占比"));
        await form.Post("ASPxButton1");
        Assert.Equal("P12=1200", Points(form, "金額")[0]);
        Assert.DoesNotContain("alert(", form.Html);

        form = await Query("hq", sort: "最後10");
        // The last ten are the smallest amounts in ascending order, P01 to P10.
        Assert.Equal(Ranks(Enumerable.Range(1, 10), i => i * 100), Points(form, "金額"));
    }

    [Fact]
    public async Task QuantityRankingShowsAmountOnTheLine()
    {
        var form = await Query("hq");
        form.Fields["cbKIND"] = "數量";
        await form.Post("cbKIND");
        // By quantity the top ten are P01 (12) through P10 (3). The line series carries their
        // amounts, 100 through 1000.
        Assert.Equal(Ranks(Enumerable.Range(1, 10), i => 13 - i), Points(form, "數量"));
        Assert.Equal(Ranks(Enumerable.Range(1, 10), i => i * 100), Points(form, "金額"));
        await form.Post("ASPxButton2");
        // The top ten quantities sum to 75 of 78, which is 96%. The other 3 is 4%.
        Assert.Equal(new[] { "數量前10占比=96", "其他=4" }, Points(form, "占比"));
    }

    [Fact]
    public async Task AllStoresSumProductsOrRankStores()
    {
        var form = await Query("hq", store: "99; 全部門市");
        // Store 99 sums each product over both stores, so P01 gives 100 + 2000 = 2100 and ranks
        // first.
        Assert.Equal("P01=2100", Points(form, "金額")[0]);
        form = await Query("hq", store: "98; 全部門市依門市");
        // Store 98 ranks stores by total amount rather than products.
        Assert.Equal(new[] { "台北店=7800", "台中店=2000" }, Points(form, "金額"));
    }

    [Fact]
    public async Task BadRangesAndNoSalesAreRefused()
    {
        var form = await Query("hq", begin: "2001/01/31", end: "2001/01/01");
        Assert.Contains("alert('查詢區間 日期迄天 不可小於 日期起天')", form.Html);
        // After the refusal the end date comes back equal to the begin date.
        Assert.Equal("2001/01/31", form.Fields["deENDDT"]);
        form = await Query("hq", begin: "2000/01/01", end: "2001/01/01");
        // 2000 is a leap year, so this range spans 366 days.
        Assert.Contains("alert('查詢區間 不可超過365天')", form.Html);
        form = await Query("hq", begin: "2000/01/01", end: "2000/01/31");
        // The seed has no sales in January 2000.
        Assert.Contains("alert('無業績')", form.Html);
    }

    [Fact]
    public async Task ShowLabelsTogglesTheValues()
    {
        var form = await Query("hq");
        // An unchecked checkbox is not posted, so removing the field unchecks it and the label
        // cell comes back empty.
        form.Fields.Remove("cbShowLabels");
        await form.Post("cbShowLabels");
        Assert.Equal("P12=", Points(form, "金額")[0]);
        form.Fields["cbShowLabels"] = "on";
        await form.Post("cbShowLabels");
        Assert.Equal("P12=1200", Points(form, "金額")[0]);
    }
}
