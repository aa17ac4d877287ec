// Stand-in for DevExpress.XtraCharts and its WebChartControl, which no registry serves: the chart model that the
// report page fills, and a plain HTML renderer (titles, axis titles, one row a point with a bar sized by its value).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using DevExpress.Utils;

namespace DevExpress.XtraCharts
{
    public enum ViewType { Bar, Line, Doughnut }

    public enum ChartTitleDockStyle { Top }

    public enum MarkerKind { Square, Circle }

    [Serializable]
    public class Title
    {
        public bool Visible { get; set; }
        public string Text { get; set; }
        public StringAlignment Alignment { get; set; }
        public bool Antialiasing { get; set; }
        public Font Font { get; set; }
        public Color TextColor { get; set; }
    }

    [Serializable]
    public class ChartTitle : Title
    {
        public bool WordWrap { get; set; }
        public int MaxLineCount { get; set; }
        public ChartTitleDockStyle Dock { get; set; }
        public int Indent { get; set; }
    }

    [Serializable]
    public class Axis
    {
        public Axis() { Title = new Title(); }
        public Title Title { get; private set; }
    }

    [Serializable]
    public class SecondaryAxisY : Axis
    {
        public SecondaryAxisY(string name) { Name = name; }
        public string Name { get; private set; }
    }

    [Serializable]
    public class Diagram { }

    [Serializable]
    public class XYDiagram : Diagram
    {
        public XYDiagram()
        {
            AxisX = new Axis();
            AxisY = new Axis();
            SecondaryAxesY = new List<SecondaryAxisY>();
        }
        public Axis AxisX { get; private set; }
        public Axis AxisY { get; private set; }
        public List<SecondaryAxisY> SecondaryAxesY { get; private set; }
        public bool Rotated { get; set; }
    }

    [Serializable]
    public class SeriesViewBase { }

    [Serializable]
    public class LineMarkerOptions
    {
        public MarkerKind Kind { get; set; }
    }

    [Serializable]
    public class LineSeriesView : SeriesViewBase
    {
        public LineSeriesView() { LineMarkerOptions = new LineMarkerOptions(); }
        public Axis AxisY { get; set; }
        public LineMarkerOptions LineMarkerOptions { get; private set; }
    }

    [Serializable]
    public class SeriesPoint
    {
        public SeriesPoint(object argument, double value) { Argument = Convert.ToString(argument); Value = value; }
        public string Argument { get; private set; }
        public double Value { get; private set; }
    }

    [Serializable]
    public class Series
    {
        public Series(string name, ViewType viewType)
        {
            Name = name;
            // Bar and Doughnut both get a plain SeriesViewBase here and draw the same, unlike
            // DevExpress, which creates a view class for each type.
            View = viewType == ViewType.Line ? new LineSeriesView() : new SeriesViewBase();
            Points = new List<SeriesPoint>();
        }
        public string Name { get; private set; }
        public SeriesViewBase View { get; private set; }
        public List<SeriesPoint> Points { get; private set; }
        public DefaultBoolean LabelsVisibility { get; set; }
    }
}

namespace DevExpress.XtraCharts.Web
{
    public class WebChartControl : WebControl
    {
        public WebChartControl() : base(HtmlTextWriterTag.Div)
        {
            Titles = new List<ChartTitle>();
            Series = new List<Series>();
            Diagram = new XYDiagram();
        }

        public List<ChartTitle> Titles { get; private set; }
        public List<Series> Series { get; private set; }
        public Diagram Diagram { get; private set; }
        public DefaultBoolean CrosshairEnabled { get; set; }

        protected override object SaveViewState()
        {
            return new object[] { base.SaveViewState(), Titles, Series, Diagram, CrosshairEnabled };
        }

        protected override void LoadViewState(object savedState)
        {
            object[] state = (object[])savedState;
            base.LoadViewState(state[0]);
            Titles = (List<ChartTitle>)state[1];
            Series = (List<Series>)state[2];
            Diagram = (Diagram)state[3];
            CrosshairEnabled = (DefaultBoolean)state[4];
        }

        private static void RenderTitle(HtmlTextWriter writer, Title title)
        {
            if (!title.Visible || string.IsNullOrEmpty(title.Text))
                return;
            writer.Write("<div style=\"color:{0};font:{1}{2}pt {3};text-align:{4}\">{5}</div>",
                ColorTranslator.ToHtml(title.TextColor), title.Font.Bold ? "bold " : "", title.Font.SizeInPoints,
                title.Font.FontFamily.Name, new[] { "left", "center", "right" }[(int)title.Alignment], HttpUtility.HtmlEncode(title.Text));
        }

        /// <summary>
        /// Writes titles and one HTML table per series, unlike the DevExpress WebChartControl,
        /// which draws the chart as an image.
        /// </summary>
        protected override void RenderContents(HtmlTextWriter writer)
        {
            foreach (ChartTitle title in Titles)
                RenderTitle(writer, title);
            XYDiagram diagram = (XYDiagram)Diagram;
            foreach (Axis axis in new[] { diagram.AxisY, diagram.AxisX }.Concat(diagram.SecondaryAxesY))
                RenderTitle(writer, axis.Title);
            foreach (Series series in Series)
            {
                LineSeriesView line = series.View as LineSeriesView;
                bool circle = line != null && line.LineMarkerOptions.Kind == MarkerKind.Circle;
                // Each bar is scaled against the series' largest value within 300px. For example,
                // with a max of 1200 a point of 600 is 150px wide. An empty series or one with no
                // positive value draws every bar at 0px.
                double max = series.Points.Select(p => p.Value).DefaultIfEmpty(0).Max();
                writer.Write("<table><caption>{0}</caption>", HttpUtility.HtmlEncode(series.Name));
                foreach (SeriesPoint point in series.Points)
                {
                    // The last cell holds the value only when LabelsVisibility is True. A Line
                    // series with a circle marker shows a right-aligned dot in place of a filled
                    // bar.
                    writer.Write("<tr><td>{0}</td><td style=\"width:300px\"><div style=\"width:{1}px;height:12px;{2}\">{3}</div></td><td>{4}</td></tr>",
                        HttpUtility.HtmlEncode(point.Argument), max > 0 ? (int)(point.Value * 300 / max) : 0,
                        circle ? "text-align:right" : "background:#4f81bd", circle ? "●" : "",
                        series.LabelsVisibility == DefaultBoolean.True ? point.Value.ToString() : "");
                }
                writer.Write("</table>");
            }
        }
    }
}
