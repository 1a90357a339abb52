<%@ Page Language="C#" %>
<%-- Stand-in for the program's sign-in and menu: a SYS_user ID signs in, no password; the session gets the
     LoginUserId and LoginUserName that ECR_PosPWSetup reads. --%>
<script runat="server">
    protected void btnSignIn_Click(object sender, EventArgs e)
    {
        var dvUser = (System.Data.DataView)dsUser.Select(DataSourceSelectArguments.Empty);
        if (dvUser.Count == 0)
        {
            labMessage.Text = "查無此使用者";
            return;
        }
        Session["LoginUserId"] = txtUserId.Text;
        Session["LoginUserName"] = dvUser[0][0];
    }
</script>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>主畫面</title></head>
<body>
<form runat="server">
使用者代號 <asp:TextBox ID="txtUserId" runat="server" />
<asp:Button runat="server" Text="登入" OnClick="btnSignIn_Click" />
<asp:Label ID="labMessage" runat="server" EnableViewState="false" />
<p>登入者: <%: Session["LoginUserName"] %></p>
<a href="ECR_PosPWSetup.aspx?Sel=ECR_PosPWSetup">POS 密碼設定</a>
<asp:SqlDataSource ID="dsUser" runat="server" ConnectionString="<%$ ConnectionStrings:dbo %>" ProviderName="<%$ ConnectionStrings:dbo.ProviderName %>"
    SelectCommand="select USER_NAME from SYS_user where USER_ID = @USER_ID">
    <SelectParameters><asp:ControlParameter Name="USER_ID" ControlID="txtUserId" /></SelectParameters>
</asp:SqlDataSource>
</form>
</body>
</html>
