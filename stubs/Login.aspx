<%-- Stand-in for the product's sign-in, which is not part of this code: it puts the user typed here into the session, where FT.SessionManager reads it. --%>
<%@ Page Language="C#" %>
<script runat="server">
    protected void btnLogin_Click(object sender, EventArgs e)
    {
        FT.SessionManager.GetLoggedinUser = new FT.LoggedinUser { UserId = txtUserId.Text.Trim(), GroupId = txtGroupId.Text.Trim(), IsAdmin = chkAdmin.Checked };
        Response.Redirect("~/Admin/MF/frmMFMandateRegistration.aspx");
    }
</script>
<!DOCTYPE html>
<html>
<body>
    <form id="frmLogin" runat="server">
        User Id <asp:TextBox ID="txtUserId" runat="server" />
        Group Id <asp:TextBox ID="txtGroupId" runat="server" />
        <asp:CheckBox ID="chkAdmin" runat="server" Text="Admin" />
        <asp:Button ID="btnLogin" runat="server" Text="Sign in" OnClick="btnLogin_Click" />
    </form>
</body>
</html>
