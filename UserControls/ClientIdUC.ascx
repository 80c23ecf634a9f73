<%@ Control Language="C#" Inherits="UserControls_ClientIdUC" %>
Group Id <asp:DropDownList ID="ddlGroupId" runat="server" />
Client Id <asp:TextBox ID="txtClientId" runat="server" MaxLength="20" />
