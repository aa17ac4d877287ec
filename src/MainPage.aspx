<%-- Stand-in for the wider system's main page and sign-in, which are not in this repo: it only sets the signed-in user. --%>
<%@ Page Language="C#" AutoEventWireup="true" CodeFile="MainPage.aspx.cs" Inherits="MainPage" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>POS</title></head>
<body>
    <form id="form1" runat="server">
        使用者 <asp:TextBox ID="txtUSERID" runat="server" />
        <asp:Button ID="btnLOGIN" runat="server" Text="登入" OnClick="btnLOGIN_Click" />
    </form>
</body>
</html>
