// Stand-in for the wider system's main page and sign-in: no password, no menu.
using System;

public partial class MainPage : System.Web.UI.Page
{
    protected void btnLOGIN_Click(object sender, EventArgs e)
    {
        // The typed ID becomes the session user as it is, with no check here.
        Session["LoginUserId"] = txtUSERID.Text;
        Response.Redirect("POS_RPT1.aspx?Sel=CHART_RPT1");
    }
}
