<%@ Page Language="C#" Inherits="ECR_PosPWSetup" %>
<%@ Register Assembly="mywebsite" Namespace="DevExpress.Web.ASPxEditors" TagPrefix="dxe" %>
<%@ Register Assembly="mywebsite" Namespace="DevExpress.Web.ASPxGridView" TagPrefix="dxwgv" %>
<%@ Register Assembly="mywebsite" Namespace="DevExpress.Web.ASPxPanel" TagPrefix="dxp" %>
<%@ Register Assembly="mywebsite" Namespace="DevExpress.Web.ASPxTabControl" TagPrefix="dxtc" %>
<%@ Register Assembly="mywebsite" Namespace="System.Web.UI.WebControls" TagPrefix="ef" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>POS 密碼設定</title></head>
<body>
<form id="form1" runat="server">
<dxtc:ASPxPageControl ID="ASPxPageControl1" runat="server">
<asp:View runat="server">
<dxp:ASPxPanel ID="ASPxPanel1" runat="server">
<dxe:ASPxHyperLink ID="ASPxHyperLink1" runat="server" Text="回主畫面" NavigateUrl="MainPage.aspx" />
<dxwgv:ASPxGridView ID="ASPxGridView1" runat="server" DataSourceID="edsPOS_passwd" KeyFieldName="MsgId" GridLines="Both" CellPadding="4"
    OnCellEditorInitialize="ASPxGridView1_CellEditorInitialize" OnHtmlDataCellPrepared="ASPxGridView1_HtmlDataCellPrepared"
    OnInitNewRow="ASPxGridView1_InitNewRow" OnRowInserting="ASPxGridView1_RowInserting" OnRowValidating="ASPxGridView1_RowValidating"
    OnRowUpdating="ASPxGridView1_RowUpdating" OnHtmlRowCreated="ASPxGridView1_HtmlRowCreated"
    OnStartRowEditing="ASPxGridView1_StartRowEditing" OnHeaderFilterFillItems="ASPxGridView1_HeaderFilterFillItems">
<Columns>
    <dxwgv:GridViewDataColumn FieldName="comcode" Caption="門市">
        <DataItemTemplate><dxe:ASPxLabel ID="labNO_STORE" runat="server" /></DataItemTemplate>
        <EditItemTemplate><dxe:ASPxComboBox ID="cbNO_STORE" runat="server" DataSourceID="edsPOS_storedat"
            DataTextField="NM_STORE" DataValueField="NO_STORE" Value='<%# Bind("comcode") %>' /></EditItemTemplate>
    </dxwgv:GridViewDataColumn>
    <dxwgv:GridViewDataColumn FieldName="USER_ID" Caption="帳號" />
    <dxwgv:GridViewDataColumn FieldName="SALE_PID" Caption="密碼" />
    <dxwgv:GridViewDataColumn FieldName="SALE_NAME" Caption="名稱" />
    <dxwgv:GridViewDataColumn FieldName="VOID_CODE" Caption="作廢別">
        <DataItemTemplate><dxe:ASPxLabel ID="labVOID_CODE" runat="server" /></DataItemTemplate>
        <EditItemTemplate><dxe:ASPxComboBox ID="cbVOID_CODE" runat="server" DataSourceID="edsSYS_voidtype"
            DataTextField="VOID_NAME" DataValueField="VOID_CODE" Value='<%# Bind("VOID_CODE") %>' /></EditItemTemplate>
    </dxwgv:GridViewDataColumn>
    <dxwgv:GridViewDataColumn FieldName="CREATE_ID" Caption="建立者" />
    <dxwgv:GridViewDataColumn FieldName="CREATE_DT" Caption="建立日期" />
</Columns>
</dxwgv:ASPxGridView>
</dxp:ASPxPanel>
</asp:View>
</dxtc:ASPxPageControl>
<asp:SqlDataSource ID="SqlDataSource1" runat="server" ConnectionString="<%$ ConnectionStrings:dbo %>" ProviderName="<%$ ConnectionStrings:dbo.ProviderName %>" />
<ef:EntityDataSource ID="edsPOS_passwd" runat="server" EntitySetName="POS_passwd" EnableViewState="false"
    ConnectionString="<%$ ConnectionStrings:dbo %>" ProviderName="<%$ ConnectionStrings:dbo.ProviderName %>" />
<ef:EntityDataSource ID="edsPOS_storedat" runat="server" EntitySetName="POS_storedat" EnableViewState="false"
    ConnectionString="<%$ ConnectionStrings:dbo %>" ProviderName="<%$ ConnectionStrings:dbo.ProviderName %>" />
<ef:EntityDataSource ID="edsSYS_voidtype" runat="server" EntitySetName="SYS_voidtype"
    ConnectionString="<%$ ConnectionStrings:dbo %>" ProviderName="<%$ ConnectionStrings:dbo.ProviderName %>" />
</form>
</body>
</html>
