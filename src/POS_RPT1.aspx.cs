/*
 * Renders a product ranking report for a POS store as two DevExpress charts: a bar-and-line chart
 * of sales amount and quantity per product, and a doughnut of the share those products hold. On
 * the first request Page_Load sets up the store restriction, the filter combos, the default dates
 * and the chart titles, then calls showChart. Every filter event and the query button call
 * showChart again. showChart checks the date range and runs SqlDataSource2 with the dates and the
 * selected store code. It passes the resulting DataView to GetTimeRptDate, which totals the rows,
 * filters them by rank and draws both charts through DrawChart and the axis helpers.
 * PerformShowLabelsAction then applies the labels toggle, and errors in the report path show up as
 * browser alerts through showAlert.
 */
using System;
using System.Data;
using System.Linq;
using System.Web.UI;
using System.Drawing;

using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using DevExpress.Web.ASPxEditors;
using DevExpress.Web.ASPxGridView;
using DevExpress.Utils;
using DevExpress.XtraCharts;
using System.Data.SqlClient;

public partial class CHART_RPT1 : System.Web.UI.Page
{
    /// <summary>
    /// Searches the whole page tree, starting from the Page itself, and returns null when no
    /// control of type T carries the ID.
    /// </summary>
    public T FindControl<T>(string id) where T : Control
   {
       return FindControl<T>(this.Page, id);
   }


    /// <summary>
    /// This is a depth-first search over children in order, and it returns the first control of
    /// type T whose ID matches id, ignoring case, or null. A child of type T with a different ID is
    /// not searched into; only controls of another type are descended. So an ASPxComboBox nested
    /// inside another ASPxComboBox would not be found.
    /// </summary>
    public static T FindControl<T>(Control startingControl, string id) where T : Control
    {
        T found = default(T);
        int controlCount = startingControl.Controls.Count;

        if (controlCount > 0)
        {
            for (int i = 0; i < controlCount; i++)
            {
                Control activeControl = startingControl.Controls[i];
                if (activeControl is T)
                {
                    found = startingControl.Controls[i] as T;
                    if (string.Compare(id, found.ID, true) == 0)
                        break;
                    // Reset so that a type match with the wrong ID is not returned if the loop
                    // ends without a hit.
                    found = default(T);
                }
                else
                {
                    found = FindControl<T>(activeControl, id);
                    if (found != null)
                        break;
                }
            }
        }
        return found;
    }

    #region 函数/方法

    public void showAlert(string mesg)
    {
        // JavaScriptStringEncode escapes quotes, backslashes and line breaks so the message fits
        // inside the single-quoted alert literal.
        ScriptManager.RegisterStartupScript(this, this.GetType(), "ALERT", "alert('" + System.Web.HttpUtility.JavaScriptStringEncode(mesg) + "');", true);        
    }

    public void showChart() 
    {
        //取得 連線DB變數 和 設定連線參數
        mainlib.mainfunc fmainfunc = new mainlib.mainfunc();
        // Convert.ToDateTime throws on text that is not a date, and nothing in this method catches
        // it, unlike in GetTimeRptDate.
        DateTime date1 = Convert.ToDateTime(deBEGDT.Text);
        DateTime date2 = Convert.ToDateTime(deENDDT.Text);
        // The Days property truncates, so 1 Jan to 31 Jan gives 30 and a same-day range gives 0.
        int ndays = new TimeSpan(date2.Ticks - date1.Ticks).Days;
        if (ndays < 0)
        {
            // On either range error the end date is reset to the begin date before the alert, so
            // the next query covers a single day.
            deENDDT.Date = deBEGDT.Date;
            showAlert("查詢區間 日期迄天 不可小於 日期起天");
            return;
        }
        if (ndays > 365)
        {
            deENDDT.Date = deBEGDT.Date;
            showAlert("查詢區間 不可超過365天");
            return;
        }

        // A non-empty store number marks a single-store user, and the entity source is limited to
        // that store with quotes doubled to stay inside the literal. Otherwise the headquarters
        // store number is looked up; myNO_STORE is not used again in this method.
        string myNO_STORE = fmainfunc.GetUserNO_STORE(Session["LoginUserId"].ToString());
        if (myNO_STORE.Length > 0)
        {
            edsPOS_storedat.Where = string.Format("it.NO_STORE = '{0}'", myNO_STORE.Replace("'", "''"));
        }
        else
        {
            myNO_STORE = fmainfunc.GetUserNO_STORE_HQ(Session["LoginUserId"].ToString());
        }
        
        // The collection is cleared first because the data source keeps its parameters across
        // calls, so repeated refreshes would otherwise pile up duplicate entries.
        SqlDataSource2.SelectParameters.Clear();
        SqlDataSource2.SelectParameters.Add("BEGDT", deBEGDT.Text);
        SqlDataSource2.SelectParameters.Add("ENDDT", deENDDT.Text); 

        string COMNO = cbCOMNO.Text;
        // Combo items have the form "code; name", so "99; 全部門市" yields the STORE_NO "99". Text
        // without a semicolon is used whole after trimming.
        string[] COMNO_arr = COMNO.Split(';');
        COMNO = COMNO_arr[0].Trim();
        SqlDataSource2.SelectParameters.Add("STORE_NO", COMNO);
        SqlDataSource2.Select(DataSourceSelectArguments.Empty);

        // The same store code is used in two places: it is sent to the query, and GetTimeRptDate
        // uses it to filter the returned rows by comcode.
        DataView dvRPT2TIME = (DataView)SqlDataSource2.Select(DataSourceSelectArguments.Empty);
        GetTimeRptDate(deBEGDT.Text, deENDDT.Text, cbKIND.Text, cbSORT.Text, COMNO, dvRPT2TIME);        
        // This call must follow GetTimeRptDate, because it only changes series that already exist.
        PerformShowLabelsAction();
    }

    /// <summary>
    /// Labels and crosshair are mutually exclusive. When the box is checked, every series shows
    /// point labels and the crosshair is off; when unchecked, the reverse applies.
    /// </summary>
    public void PerformShowLabelsAction()
    {
        foreach (Series series in WebChartControl1.Series)
        {
            series.LabelsVisibility = cbShowLabels.Checked ? DefaultBoolean.True : DefaultBoolean.False;
        }
        WebChartControl1.CrosshairEnabled = cbShowLabels.Checked ? DefaultBoolean.False : DefaultBoolean.True;
    }

    /// <summary>
    /// Builds a new ChartTitle from the arguments and appends it, so each call adds another title
    /// rather than replacing one. Page_Load calls it once per chart, on the first request only.
    /// </summary>
    public void SetChartTitle(DevExpress.XtraCharts.Web.WebChartControl control, bool isVisible, string text, bool isWordWrap, int maxLineCount, StringAlignment alignment,
    ChartTitleDockStyle dock, bool isAntialiasing, Font font, Color textColor, int indent)
    {
        ChartTitle title = new ChartTitle();
        title.Visible = isVisible;
        title.Text = text;
        title.WordWrap = isWordWrap;
        title.MaxLineCount = maxLineCount;
        title.Alignment = alignment;
        title.Dock = dock;
        title.Antialiasing = isAntialiasing;
        title.Font = font;
        title.TextColor = textColor;
        title.Indent = indent;
        control.Titles.Add(title);
    }

    public void SetAxisX(DevExpress.XtraCharts.Web.WebChartControl control, bool isVisible, StringAlignment alignment, string text, Color color, bool isAntialiasing, Font font)
    {
        // The cast requires the chart's diagram to be an XYDiagram; any other diagram type throws
        // here.
        XYDiagram diagram = (XYDiagram)control.Diagram;
        diagram.AxisX.Title.Visible = isVisible;
        diagram.AxisX.Title.Alignment = StringAlignment.Far;
        diagram.AxisX.Title.Text = text;
        diagram.AxisX.Title.TextColor = color;
        diagram.AxisX.Title.Antialiasing = isAntialiasing;
        diagram.AxisX.Title.Font = font;
    }

    public void SetAxisY(DevExpress.XtraCharts.Web.WebChartControl control, bool isVisible, StringAlignment alignment, string text, Color color, bool isAntialiasing, Font font)
    {
        XYDiagram diagram = (XYDiagram)control.Diagram;
        diagram.AxisY.Title.Visible = isVisible;
        diagram.AxisY.Title.Alignment = alignment;
        diagram.AxisY.Title.Text = text;
        diagram.AxisY.Title.TextColor = color;
        diagram.AxisY.Title.Antialiasing = isAntialiasing;
        diagram.AxisY.Title.Font = font;
    }

    /// <summary>
    /// Moves one series onto its own right-hand axis, so its scale is independent of the bars on
    /// the primary axis.
    /// </summary>
    public void SetAxisY2(DevExpress.XtraCharts.Web.WebChartControl control, string seriesName, Series series, bool isVisible, StringAlignment alignment, string text, Color color, bool isAntialiasing, Font font)
    {
        XYDiagram diagram = (XYDiagram)control.Diagram;
        // Clearing first keeps a single secondary axis per chart, even though GetTimeRptDate calls
        // this on every refresh.
        diagram.SecondaryAxesY.Clear();
        SecondaryAxisY myAxisY2 = new SecondaryAxisY(seriesName);
        diagram.SecondaryAxesY.Add(myAxisY2);
        // The series view must be a LineSeriesView, as DrawChart2Circle produces with
        // ViewType.Line; any other view makes this cast throw.
        LineSeriesView myView2 = (LineSeriesView)series.View;
        myView2.AxisY = myAxisY2;
        myAxisY2.Title.Visible = isVisible;
        myAxisY2.Title.Alignment = alignment;
        myAxisY2.Title.Text = text;
        myAxisY2.Title.TextColor = color;
        myAxisY2.Title.Antialiasing = isAntialiasing;
        myAxisY2.Title.Font = font;
    }

    public void GetTimeRptDate(string beg_date, string end_date, string KIND, string SORT, string COMNO, DataView dvRPT2TIME)
    {
        // Both charts start empty on each call so series never accumulate, and the early return
        // below leaves them empty.
        WebChartControl1.Series.Clear();        
        WebChartControl2.Series.Clear();        

        int i_QTY = 0;
        int i_AMOUNT = 0;
        int iSP = 0;
        try
        {
            #region 統計全店/依商品統計
            // dv, dv1 and dv2 below all refer to the one DataView passed in. A RowFilter or Sort
            // set through any of them applies to all, and it replaces whatever was set before.
            DataView dv = dvRPT2TIME;
            dv.RowFilter = " comcode='" + COMNO + "'";
            DataTable dtOK = dv.ToTable();

            // Matching column names inside the loop is the same as reading the QTY and AMOUNT
            // cells of each row. int.Parse throws FormatException on an empty or non-integer cell,
            // and the catch below turns that into an alert.
            foreach (DataRow dr in dtOK.Rows)
            {
                foreach (DataColumn dc in dtOK.Columns)
                {
                    if (dc.ColumnName == "QTY")
                    {
                        i_QTY += int.Parse(dr[dc].ToString());
                    }
                    if (dc.ColumnName == "AMOUNT")
                    {
                        i_AMOUNT += int.Parse(dr[dc].ToString());
                    }
                }
            }
            if (i_QTY > 0 && i_AMOUNT > 0)
            {
                // This is integer division: an amount of 1000 over a quantity of 40 gives 25,
                // while 30 over 40 gives 0.
                iSP = i_AMOUNT / i_QTY;
            }
            // Zero covers several cases: no matching rows, a zero or negative total, and an
            // average below 1 after truncation. Each of them stops here with an alert and blank
            // charts.
            if (iSP == 0)
            {
                showAlert("無業績");
                return;
            }
            #endregion

            #region AMOUNT
            // Any KIND other than "金額" takes the quantity branch below.
            if (KIND == "金額")
            {
                #region 取得 金額最大排名
                // AMOUNTS is used as a rank, and its largest value becomes iTopAmounts2. i_AMOUNT2
                // sums AMOUNT over the same comcode filter as i_AMOUNT, so it ends equal to it.
                // That keeps the share divisor further down non-zero once the iSP check has
                // passed.
                int i_AMOUNT2 = 0;
                int iTopSum = 0;
                int i_AMOUNTS2 = 0;
                int iTopAmounts2 = 0;
                DataView dv1 = dvRPT2TIME;
                dv1.RowFilter = " comcode='" + COMNO + "'";
                DataTable dtok = dv1.ToTable();

                foreach (DataRow dr in dtok.Rows)
                {
                    foreach (DataColumn dc in dtok.Columns)
                    {
                        if (dc.ColumnName == "AMOUNTS")
                        {
                            // Tracks the largest AMOUNTS value seen; because it starts from 0,
                            // zero or negative values never raise it.
                            i_AMOUNTS2 = int.Parse(dr[dc].ToString());
                            if (i_AMOUNTS2 > iTopAmounts2)
                            {
                                iTopAmounts2 = i_AMOUNTS2;
                            }
                        }
                        if (dc.ColumnName == "AMOUNT")
                        {
                            i_AMOUNT2 += int.Parse(dr[dc].ToString());
                        }
                    }
                }
                #endregion

                DataView dv2 = dvRPT2TIME;
                string subTitle = "金額排行占比";
                // SORT picks a window of rank values. For "前10" with a largest rank of 25, the
                // filter keeps AMOUNTS 16 to 25, sorted descending; "最後10" keeps 1 to 10
                // ascending. When the largest rank is below the window size, only the sort changes
                // and the earlier comcode filter stays. An unrecognised SORT leaves both filter
                // and sort untouched and keeps the default subtitle.
                if (SORT == "前10")
                {
                    subTitle = "金額前10占比";
                    if (iTopAmounts2 >= 10)
                    {
                        dv2.RowFilter = string.Format("AMOUNTS>={0} and AMOUNTS<={1}", iTopAmounts2 - 10 + 1, iTopAmounts2);
                        dv2.Sort = "AMOUNTS DESC";
                    }
                    else
                    {
                        dv2.Sort = "AMOUNTS DESC";
                    }
                }
                else if (SORT == "前20")
                {
                    subTitle = "金額前20占比";
                    if (iTopAmounts2 >= 20)
                    {
                        dv2.RowFilter = string.Format("AMOUNTS>={0} and AMOUNTS<={1}", iTopAmounts2 - 20 + 1, iTopAmounts2);
                        dv2.Sort = "AMOUNTS DESC";
                    }
                    else
                    {
                        dv2.Sort = "AMOUNTS DESC";
                    }
                }
                else if (SORT == "最後10")
                {
                    subTitle = "金額最後10占比";
                    if (iTopAmounts2 >= 10)
                    {
                        dv2.RowFilter = string.Format("AMOUNTS>={0} and AMOUNTS<={1}", 1, 10);
                        dv2.Sort = "AMOUNTS";                        
                    }
                    else
                    {
                        dv2.Sort = "AMOUNTS";
                    }
                }

                DataTable dtrpt = new DataTable();
                dtrpt.Columns.Add("comcode", typeof(string));
                dtrpt.Columns.Add("f", typeof(string));
                dtrpt.Columns.Add("f_memo", typeof(string));
                dtrpt.Columns.Add("class_name", typeof(string));
                dtrpt.Columns.Add("QTY", typeof(int));
                dtrpt.Columns.Add("AMOUNT", typeof(int));
                dtrpt.Columns.Add("QTYS", typeof(int));
                dtrpt.Columns.Add("AMOUNTS", typeof(int));
                // dtrpt receives the view's rows as currently filtered and sorted, and that order
                // becomes the bar order on the chart.
                dtrpt = dv2.ToTable();

                // iTopSum is the amount of the displayed products only, and it is the numerator of
                // the share shown in the doughnut.
                foreach (DataRow dr in dtrpt.Rows)
                {
                    foreach (DataColumn dc in dtrpt.Columns)
                    {
                        if (dc.ColumnName == "AMOUNT")
                        {
                            iTopSum += int.Parse(dr[dc].ToString());
                        }
                    }
                }
                //Draw chart             
                //左Y軸
                DrawChart(WebChartControl1, "金額", DevExpress.XtraCharts.ViewType.Bar, dtrpt, "f_memo", "AMOUNT");
                // The left axis title carries the grand total of AMOUNT from the opening totals,
                // for example "金額(1000)".
                SetAxisY(WebChartControl1, true, StringAlignment.Center, string.Format("金額({0})", i_AMOUNT), Color.Red, true, new Font("宋体", 12F, FontStyle.Bold));
                //右Y軸
                Series series = DrawChart2Circle(WebChartControl1, "數量", DevExpress.XtraCharts.ViewType.Line, dtrpt, "f_memo", "QTY");
                SetAxisY2(WebChartControl1, "數量", series, true, StringAlignment.Center, string.Format("數量({0})", i_QTY), Color.Red, true, new Font("宋体", 12F, FontStyle.Bold));
                SetAxisX(WebChartControl1, true, StringAlignment.Center, "商品", Color.Red, true, new Font("宋体", 12F, FontStyle.Bold));
                XYDiagram diagram = (XYDiagram)WebChartControl1.Diagram;  
                //設定直線--橫向或縱向
                diagram.Rotated = false;

                //產生餅圖
                decimal iSP1 = 0;
                decimal iSP2 = 0;
                // The ratio is rounded to two places and then scaled. For example, iTopSum 350 of
                // 1000 gives 0.35, so iSP1 is 35 and iSP2 is 65. Shares finer than one percent are
                // lost: 0.354 becomes 35.
                iSP1 = Math.Round((decimal)iTopSum / i_AMOUNT2, 2) * 100;
                iSP2 = 100 - iSP1;

                // The two percentages and the subtitle go to SqlDataSource5 as parameters. The
                // rows it returns, read through f_memo and AMOUNT, become the doughnut slices, and
                // if it returns no rows the doughnut stays empty.
                SqlDataSource5.SelectParameters.Clear();
                SqlDataSource5.SelectParameters.Add("P1", Convert.ToInt32(iSP1).ToString());
                SqlDataSource5.SelectParameters.Add("P2", Convert.ToInt32(iSP2).ToString());
                SqlDataSource5.SelectParameters.Add("P3", subTitle);
                DataView dvTime = (DataView)SqlDataSource5.Select(DataSourceSelectArguments.Empty);

                if (dvTime.Count > 0)
                {
                    DataTable dtrpt2 = new DataTable();
                    dtrpt2.Columns.Add("comcode", typeof(string));
                    dtrpt2.Columns.Add("f", typeof(string));
                    dtrpt2.Columns.Add("f_memo", typeof(string));
                    dtrpt2.Columns.Add("class_name", typeof(string));
                    dtrpt2.Columns.Add("QTY", typeof(int));
                    dtrpt2.Columns.Add("AMOUNT", typeof(int));
                    dtrpt2.Columns.Add("QTYS", typeof(int));
                    dtrpt2.Columns.Add("AMOUNTS", typeof(int));
                    dtrpt2 = dvTime.ToTable();
                    DrawChart(WebChartControl2, "占比", DevExpress.XtraCharts.ViewType.Doughnut, dtrpt2, "f_memo", "AMOUNT");
                }
            }
            #endregion AMOUNT

            #region QTY
            else
            {
                #region 取得 數量最大排名
                // Mirrors the amount branch, with QTYS as the rank and QTY summed. i_QTY2 equals
                // i_QTY for the same reason, so the share divisor below is non-zero.
                int i_QTY2 = 0;
                int iTopSum = 0;
                int iTopQtys2 = 0;
                DataView dv1 = dvRPT2TIME;
                dv1.RowFilter = " comcode='" + COMNO + "'";
                DataTable dtok = dv1.ToTable();
                int i_QTYS = 0;
                foreach (DataRow dr in dtok.Rows)
                {
                    foreach (DataColumn dc in dtok.Columns)
                    {
                        if (dc.ColumnName == "QTYS")
                        {
                            i_QTYS = int.Parse(dr[dc].ToString());
                            if (i_QTYS > iTopQtys2)
                            {
                                iTopQtys2 = i_QTYS;
                            }
                        }
                        if (dc.ColumnName == "QTY")
                        {
                            i_QTY2 += int.Parse(dr[dc].ToString());
                        }
                    }
                }
                #endregion

                DataView dv2 = dvRPT2TIME;
                string subTitle = "數量排行占比";
                // Same windows as the amount branch, but on QTYS: "前20" with a largest rank of 30
                // keeps QTYS 11 to 30, sorted descending.
                if (SORT == "前10")
                {
                    subTitle = "數量前10占比";
                    if (iTopQtys2 >= 10)
                    {
                        dv2.RowFilter = string.Format("QTYS>={0} and QTYS<={1}", iTopQtys2 - 10 + 1, iTopQtys2);
                        dv2.Sort = "QTYS DESC";
                    }
                    else
                    {
                        dv2.Sort = "QTYS DESC";
                    }
                }
                else if (SORT == "前20")
                {
                    subTitle = "數量前20占比";
                    if (iTopQtys2 >= 20)
                    {
                        dv2.RowFilter = string.Format("QTYS>={0} and QTYS<={1}", iTopQtys2 - 20 + 1, iTopQtys2);
                        dv2.Sort = "QTYS DESC";
                    }
                    else
                    {
                        dv2.Sort = "QTYS DESC";
                    }
                }
                else if (SORT == "最後10")
                {
                    subTitle = "數量最後10占比";
                    if (iTopQtys2 >= 10)
                    {
                        dv2.RowFilter = string.Format("QTYS>={0} and QTYS<={1}", 1, 10);
                        dv2.Sort = "QTYS";
                    }
                    else
                    {
                        dv2.Sort = "QTYS";
                    }
                }

                DataTable dtrpt = new DataTable();
                dtrpt.Columns.Add("comcode", typeof(string));
                dtrpt.Columns.Add("f", typeof(string));
                dtrpt.Columns.Add("f_memo", typeof(string));
                dtrpt.Columns.Add("class_name", typeof(string));
                dtrpt.Columns.Add("QTY", typeof(int));
                dtrpt.Columns.Add("AMOUNT", typeof(int));
                dtrpt.Columns.Add("QTYS", typeof(int));
                dtrpt.Columns.Add("AMOUNTS", typeof(int));
                dtrpt = dv2.ToTable();

                // Here iTopSum sums QTY over the displayed products.
                foreach (DataRow dr in dtrpt.Rows)
                {
                    foreach (DataColumn dc in dtrpt.Columns)
                    {
                        if (dc.ColumnName == "QTY")
                        {
                            iTopSum += int.Parse(dr[dc].ToString());
                        }
                    }
                }
                //Draw chart             
                //左Y軸
                DrawChart(WebChartControl1, "數量", DevExpress.XtraCharts.ViewType.Bar, dtrpt, "f_memo", "QTY");
                // The axes swap roles in this branch. Quantity bars sit on the left, titled with
                // the total quantity, and the amount line sits on the right, titled with the total
                // amount.
                SetAxisY(WebChartControl1, true, StringAlignment.Center, string.Format("數量({0})", i_QTY), Color.Red, true, new Font("宋体", 12F, FontStyle.Bold));
                //右Y軸
                Series series = DrawChart2Circle(WebChartControl1, "金額", DevExpress.XtraCharts.ViewType.Line, dtrpt, "f_memo", "AMOUNT");
                SetAxisY2(WebChartControl1, "金額", series, true, StringAlignment.Center, string.Format("金額({0})", i_AMOUNT), Color.Red, true, new Font("宋体", 12F, FontStyle.Bold));
                SetAxisX(WebChartControl1, true, StringAlignment.Center, "商品", Color.Red, true, new Font("宋体", 12F, FontStyle.Bold));
                XYDiagram diagram = (XYDiagram)WebChartControl1.Diagram;
                //設定直線--橫向或縱向
                diagram.Rotated = false;

                //產生餅圖
                decimal iSP1 = 0;
                decimal iSP2 = 0;
                // For example, 120 of 400 units gives 0.30, so iSP1 is 30 and iSP2 is 70.
                iSP1 = Math.Round((decimal)iTopSum / i_QTY2, 2) * 100;
                iSP2 = 100 - iSP1;

                SqlDataSource5.SelectParameters.Clear();
                SqlDataSource5.SelectParameters.Add("P1", Convert.ToInt32(iSP1).ToString());
                SqlDataSource5.SelectParameters.Add("P2", Convert.ToInt32(iSP2).ToString());
                SqlDataSource5.SelectParameters.Add("P3", subTitle);
                DataView dvTime = (DataView)SqlDataSource5.Select(DataSourceSelectArguments.Empty);

                if (dvTime.Count > 0)
                {
                    DataTable dtrpt2 = new DataTable();
                    dtrpt2.Columns.Add("comcode", typeof(string));
                    dtrpt2.Columns.Add("f", typeof(string));
                    dtrpt2.Columns.Add("f_memo", typeof(string));
                    dtrpt2.Columns.Add("class_name", typeof(string));
                    dtrpt2.Columns.Add("QTY", typeof(int));
                    dtrpt2.Columns.Add("AMOUNT", typeof(int));
                    dtrpt2.Columns.Add("QTYS", typeof(int));
                    dtrpt2.Columns.Add("AMOUNTS", typeof(int));
                    dtrpt2 = dvTime.ToTable();
                    // The doughnut reads the AMOUNT column of the returned rows in this quantity
                    // branch as well.
                    DrawChart(WebChartControl2, "占比", DevExpress.XtraCharts.ViewType.Doughnut, dtrpt2, "f_memo", "AMOUNT");
                }
            }
            #endregion QTY
        }
        catch (Exception ex)
        {
            // Any parse, cast or query failure ends the refresh with the exception text in an
            // alert. Series added before the failure stay on the charts.
            showAlert(ex.ToString());
        }
    }

    /// <summary>
    /// Empties both charts of series without touching their titles or axes.
    /// </summary>
    public void ClearTimeRptDate()
    {
        WebChartControl1.Series.Clear();
        WebChartControl2.Series.Clear();
    }

    public Series DrawChart(DevExpress.XtraCharts.Web.WebChartControl control, string seriesName, ViewType viewType, DataTable dt, string argumentField, string valueField)
    {
        Series series = new Series(seriesName, viewType);
        foreach (DataRow dr in dt.Rows)
        {
            series.Points.Add(new SeriesPoint(dr[argumentField].ToString(), Convert.ToDouble(dr[valueField])));
        }
        control.Series.Add(series);
        return series;
    }

    /// <summary>
    /// viewType must produce a LineSeriesView; otherwise the cast throws after the series has
    /// already been added to the control.
    /// </summary>
    public Series DrawChart2Circle(DevExpress.XtraCharts.Web.WebChartControl control, string seriesName, ViewType viewType, DataTable dt, string argumentField, string valueField)
    {
        Series series = DrawChart(control, seriesName, viewType, dt, argumentField, valueField);
        ((LineSeriesView)series.View).LineMarkerOptions.Kind = MarkerKind.Circle;
        return series;
    }
    #endregion ITEM 函数        

    #region 功能
    protected void Page_Load(object sender, EventArgs e)
    {
        mainlib.mainfunc fmainfunc = new mainlib.mainfunc();
        string myNO_STORE = fmainfunc.GetUserNO_STORE(Session["LoginUserId"].ToString());

        #region Page Load
        if (!this.Page.IsPostBack)
        {
            // If the menu check returns 0, the user is sent back to the main page before any
            // control is set up.
            if (fmainfunc.CheckUserMenu(Session["LoginUserId"].ToString(), Request.QueryString["Sel"]) == 0)
            {
                Response.Redirect("MainPage.aspx?Sel=CHART_RPT1");
                return;
            }

            bool isHQ = false;
            // For single-store users the entity source is restricted to their store. The cbCOMNO
            // combo is only hidden on the client, so showChart can still read its text.
            if (myNO_STORE.Length > 0)
            {
                edsPOS_storedat.Where = string.Format("it.NO_STORE = '{0}'", myNO_STORE.Replace("'", "''"));
                ASPxComboBox pCombo1 = FindControl<ASPxComboBox>("cbCOMNO");
                if (pCombo1 != null)
                {
                    pCombo1.ClientVisible = false;
                }
                Panel6.Width = new Unit(385);
            }
            else
            {
                myNO_STORE = fmainfunc.GetUserNO_STORE_HQ(Session["LoginUserId"].ToString());
                isHQ = true;                
            }           

            //商家
            ASPxComboBox pCombo2 = FindControl<ASPxComboBox>("cbNO_STORE");
            // Both kinds of user get the first item selected, but for headquarters users the store
            // combo is also made read-only and disabled.
            if (pCombo2 != null)
            {
                pCombo2.SelectedIndex = 0;
                if (isHQ)
                {
                    pCombo2.ReadOnly = true;
                    pCombo2.ToolTip = "請從過濾條件來選取門市";
                    pCombo2.Enabled = false;
                }
            }
            pCombo2.DataBind();

            //顯示方式
            ASPxComboBox pCombo3 = FindControl<ASPxComboBox>("cbKIND");
            if (pCombo3 != null)
            {
                pCombo3.SelectedIndex = 0;
            }

            //商品
            ASPxComboBox pCombo4 = FindControl<ASPxComboBox>("cbCOMNO");
            if (pCombo4 != null)
            {
                // Headquarters users get every store plus two extra entries with IDX 998 and 999,
                // all ordered by IDX. Store users get only their own store through the @NO_STORE
                // parameter. Each row has the form "NO_STORE; NM_STORE", which is what showChart
                // splits on the semicolon.
                SqlDataSource4.SelectParameters.Clear();
                if (isHQ)
                {
                    SqlDataSource4.SelectCommand = "select ecr_floor from (select CONCAT(NO_STORE,'; ',NM_STORE)'ecr_floor' ,m.IDX from dbo.POS_storedat m union all select '99; 全部門市' as ecr_floor ,(998)IDX union all select '98; 全部門市依門市' as ecr_floor ,(999)IDX)tt order by IDX";
                }
                else
                {
                    SqlDataSource4.SelectCommand = "select CONCAT(NO_STORE,'; ',NM_STORE)'ecr_floor' from dbo.POS_storedat where NO_STORE=@NO_STORE";
                    SqlDataSource4.SelectParameters.Add("NO_STORE", myNO_STORE);
                }                
                DataView odv1 = (DataView)SqlDataSource4.Select(DataSourceSelectArguments.Empty);
                //設定combobox的顯示值
                if (odv1.Count > 0)
                {                    
                    DataTable odt1 = odv1.ToTable();                    
                    // The query returns a single column, so one combo item is added per row.
                    foreach (DataRow dr in odt1.Rows)
                    {
                        foreach (DataColumn dc in odt1.Columns)
                        {                           
                            pCombo4.Items.Add(dr[dc].ToString());
                        }
                    }
                }
                // Selects the first item so that the initial showChart has a store code to query.
                pCombo4.SelectedIndex = 0;
            }

            //Top 10
            ASPxComboBox pCombo5 = FindControl<ASPxComboBox>("cbSORT");
            if (pCombo5 != null)
            {
                pCombo5.SelectedIndex = 0;
            }

            //預設起日
            deBEGDT.Date = System.DateTime.Now;
            //預設迄日
            deENDDT.Date = System.DateTime.Now;
            // Labels start on, so the first render shows point labels and no crosshair.
            cbShowLabels.Checked = true;
            // Titles are added only on the first request; later refreshes clear series but never
            // titles.
            SetChartTitle(WebChartControl1, true, "商品排行統計", true, 2, StringAlignment.Center, DevExpress.XtraCharts.ChartTitleDockStyle.Top,
            true, new Font("宋体", 12F, FontStyle.Bold), Color.Red, 10);
            SetChartTitle(WebChartControl2, true, "商品排行占比統計", true, 2, StringAlignment.Center, DevExpress.XtraCharts.ChartTitleDockStyle.Top,
            true, new Font("宋体", 12F, FontStyle.Bold), Color.Red, 10);
            // The charts start empty and the first view is shown before the initial query. With
            // both dates set to today, the range check passes with ndays equal to 0.
            ClearTimeRptDate();
            MultiView1.ActiveViewIndex = 0;

            showChart();
        }
        else
        {            
            // Postbacks repeat the store restriction on the entity source and the headquarters
            // lookup, but rebuild none of the combos.
            if (myNO_STORE.Length > 0)
            {
                edsPOS_storedat.Where = string.Format("it.NO_STORE = '{0}'", myNO_STORE.Replace("'", "''"));
            }
            else
            {
                myNO_STORE = fmainfunc.GetUserNO_STORE_HQ(Session["LoginUserId"].ToString());
            }  
        }
        #endregion        
    }

    protected void btnQUERY_Click(object sender, EventArgs e)
    {
        showChart();
    }    

    protected void SqlDataSource2_Selecting(object sender, SqlDataSourceSelectingEventArgs e)
    {
        // Allows SqlDataSource2's query up to 600 seconds before it times out.
        e.Command.CommandTimeout = 600;
    }    

    protected void cbKIND_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Every filter change, the labels toggle and the query button run a full showChart,
        // including the database query.
        showChart();
    }

    protected void cbShowLabels_CheckedChanged(object sender, EventArgs e)
    {
        showChart();
    }   

    protected void cbCOMNO_SelectedIndexChanged(object sender, EventArgs e)
    {
        showChart();        
    }  

    protected void cbSORT_SelectedIndexChanged(object sender, EventArgs e)
    {
        showChart();
    }

    protected void ASPxButton1_Click(object sender, EventArgs e)
    {
        // The two buttons only switch MultiView1 between its first and second view; no data is
        // reloaded.
        MultiView1.ActiveViewIndex = 0;
    }

    protected void ASPxButton2_Click(object sender, EventArgs e)
    {
        MultiView1.ActiveViewIndex = 1;
    }
    #endregion 功能

    private int COSNT_FAILURE = 1;   
    private int COSNT_SUCCEED;
}
