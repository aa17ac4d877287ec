<%@ Page Language="C#" AutoEventWireup="true" CodeFile="POS_RPT1.aspx.cs" Inherits="CHART_RPT1" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>商品排行統計</title></head>
<body>
<form id="form1" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server" />
    <asp:Panel ID="Panel6" runat="server">
        日期 <dx:ASPxDateEdit ID="deBEGDT" runat="server" /> ~ <dx:ASPxDateEdit ID="deENDDT" runat="server" />
        <dx:ASPxComboBox ID="cbNO_STORE" runat="server" DataSourceID="edsPOS_storedat" DataTextField="NM_STORE" DataValueField="NO_STORE" />
        <dx:ASPxComboBox ID="cbCOMNO" runat="server" AutoPostBack="true" OnSelectedIndexChanged="cbCOMNO_SelectedIndexChanged" />
        <dx:ASPxComboBox ID="cbKIND" runat="server" AutoPostBack="true" OnSelectedIndexChanged="cbKIND_SelectedIndexChanged">
            <asp:ListItem>金額</asp:ListItem>
            <asp:ListItem>數量</asp:ListItem>
        </dx:ASPxComboBox>
        <dx:ASPxComboBox ID="cbSORT" runat="server" AutoPostBack="true" OnSelectedIndexChanged="cbSORT_SelectedIndexChanged">
            <asp:ListItem>前10</asp:ListItem>
            <asp:ListItem>前20</asp:ListItem>
            <asp:ListItem>最後10</asp:ListItem>
            <asp:ListItem>全部</asp:ListItem>
        </dx:ASPxComboBox>
        <dx:ASPxCheckBox ID="cbShowLabels" runat="server" Text="顯示數值" AutoPostBack="true" OnCheckedChanged="cbShowLabels_CheckedChanged" />
        <dx:ASPxButton ID="btnQUERY" runat="server" Text="查詢" OnClick="btnQUERY_Click" />
        <dx:ASPxButton ID="ASPxButton1" runat="server" Text="排行" OnClick="ASPxButton1_Click" />
        <dx:ASPxButton ID="ASPxButton2" runat="server" Text="占比" OnClick="ASPxButton2_Click" />
    </asp:Panel>
    <asp:MultiView ID="MultiView1" runat="server">
        <asp:View ID="View1" runat="server"><dxchartsui:WebChartControl ID="WebChartControl1" runat="server" /></asp:View>
        <asp:View ID="View2" runat="server"><dxchartsui:WebChartControl ID="WebChartControl2" runat="server" /></asp:View>
    </asp:MultiView>
    <asp:SqlDataSource ID="SqlDataSource2" runat="server" ConnectionString="<%$ ConnectionStrings:POS %>" ProviderName="MySqlConnector" OnSelecting="SqlDataSource2_Selecting"
        SelectCommand="select @STORE_NO comcode, f, f_memo, class_name, QTY, AMOUNT, row_number() over (order by QTY, f) QTYS, row_number() over (order by AMOUNT, f) AMOUNTS
            from (select F f, F_MEMO f_memo, CLASS_NAME class_name, cast(sum(QTY) as signed) QTY, cast(sum(AMOUNT) as signed) AMOUNT
                from dbo.POS_saledat where SALEDT between @BEGDT and @ENDDT and @STORE_NO in (NO_STORE, '99') group by F, F_MEMO, CLASS_NAME
            union all
            select s.NO_STORE, s.NM_STORE, '', cast(sum(d.QTY) as signed), cast(sum(d.AMOUNT) as signed)
                from dbo.POS_saledat d join dbo.POS_storedat s on s.NO_STORE = d.NO_STORE
                where d.SALEDT between @BEGDT and @ENDDT and @STORE_NO = '98' group by s.NO_STORE, s.NM_STORE) t">
        <SelectParameters><asp:Parameter Name="BEGDT" /><asp:Parameter Name="ENDDT" /><asp:Parameter Name="STORE_NO" /></SelectParameters>
    </asp:SqlDataSource>
    <asp:SqlDataSource ID="SqlDataSource4" runat="server" ConnectionString="<%$ ConnectionStrings:POS %>" ProviderName="MySqlConnector">
        <SelectParameters><asp:Parameter Name="NO_STORE" /></SelectParameters>
    </asp:SqlDataSource>
    <asp:SqlDataSource ID="SqlDataSource5" runat="server" ConnectionString="<%$ ConnectionStrings:POS %>" ProviderName="MySqlConnector"
        SelectCommand="select @P3 f_memo, cast(@P1 as signed) AMOUNT union all select '其他', cast(@P2 as signed)">
        <SelectParameters><asp:Parameter Name="P1" /><asp:Parameter Name="P2" /><asp:Parameter Name="P3" /></SelectParameters>
    </asp:SqlDataSource>
    <asp:EntityDataSource ID="edsPOS_storedat" runat="server" ConnectionString="<%$ ConnectionStrings:POS %>" ProviderName="MySqlConnector" EntitySetName="POS_storedat" />
</form>
</body>
</html>
