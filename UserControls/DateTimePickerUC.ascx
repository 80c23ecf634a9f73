<%@ Control Language="C#" Inherits="DateTimePickerUC" %>
<asp:TextBox ID="txtDate" runat="server" MaxLength="10" placeholder="dd-MM-yyyy" />
