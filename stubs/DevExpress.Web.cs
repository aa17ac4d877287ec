// Stand-in for the DevExpress ASP.NET editors (DevExpress.Web.ASPxEditors, DevExpress.Utils), which no registry serves:
// each editor is the Web Forms control it looks like, with the few DevExpress members that the report page calls.
using System;
using System.Globalization;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace DevExpress.Utils
{
    public enum DefaultBoolean { True, False, Default }
}

namespace DevExpress.Web.ASPxGridView
{
    public class ASPxGridView : GridView { }
}

namespace DevExpress.Web.ASPxEditors
{
    public class ASPxComboBox : DropDownList
    {
        public bool ClientVisible
        {
            get { return (bool?)ViewState["ClientVisible"] ?? true; }
            set { ViewState["ClientVisible"] = value; }
        }

        public bool ReadOnly
        {
            get { return (bool?)ViewState["ReadOnly"] ?? false; }
            set { ViewState["ReadOnly"] = value; }
        }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            if (!ClientVisible)
                writer.AddStyleAttribute(HtmlTextWriterStyle.Display, "none");
            if (ReadOnly)
                writer.AddAttribute(HtmlTextWriterAttribute.Disabled, "disabled");
            base.AddAttributesToRender(writer);
        }
    }

    public class ASPxDateEdit : TextBox
    {
        public DateTime Date
        {
            get { return DateTime.Parse(Text, CultureInfo.InvariantCulture); }
            set { Text = value.ToString("yyyy/MM/dd", CultureInfo.InvariantCulture); }
        }
    }

    public class ASPxCheckBox : CheckBox { }

    public class ASPxButton : Button { }
}
