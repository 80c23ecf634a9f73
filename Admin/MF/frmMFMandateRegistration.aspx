<%@ Page Language="C#" AutoEventWireup="true" Inherits="Admin_MF_frmMFMandateRegistration" %>
<%@ Register TagPrefix="uc" TagName="ClientIdUC" Src="~/UserControls/ClientIdUC.ascx" %>
<%@ Register TagPrefix="uc" TagName="DateTimePickerUC" Src="~/UserControls/DateTimePickerUC.ascx" %>
<%@ Register TagPrefix="ft" Namespace="FTWebControl" Assembly="MandateRegistration" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <title>Mandate Registration</title>
    <script type="text/javascript">
        var arrMandateNotes = { I: '<%= strISIPMsg %>', X: '<%= strXSIPMsg %>', E: '<%= strESIPMsg %>' };
        function ShowMandateInfo() {
            alert('ISIP: ' + arrMandateNotes.I + '\n\nXSIP: ' + arrMandateNotes.X + '\n\nE-SIP: ' + arrMandateNotes.E);
            return false;
        }
        //strReply: message|mandate type|status
        function ConfirmMandateDialog(strReply) {
            var arrReply = strReply.split('|');
            if (arrReply[2] != '1') {
                alert(arrReply[0]);
            }
            else if (confirm(arrReply[0] + '\n\n' + arrMandateNotes[arrReply[1]] + '\n\nDownload the mandate form (PDF)?')) {
                document.getElementById('<%= btnGeneratePdf.ClientID %>').click();
            }
        }
    </script>
</head>
<body>
    <form id="frmMandateRegistration" runat="server">
        <asp:ScriptManager ID="smMandateRegister" runat="server" />
        <asp:Button ID="btnGeneratePdf" runat="server" Text="Generate PDF" OnClick="btnGeneratePdf_Click" style="display:none" />
        <asp:HiddenField ID="hidExcelPath" runat="server" />
        <asp:HiddenField ID="hidDBFPath" runat="server" />
        <asp:HiddenField ID="hidRemittPath" runat="server" />
        <h3>Mandate Registration</h3>
        <asp:Panel ID="pnlMandateAdd" runat="server">
            <table>
                <tr id="trClientdetails" runat="server">
                    <td><uc:ClientIdUC ID="ClientIdSearchUC" runat="server" /></td>
                    <td><asp:Button ID="btnGetdetails" runat="server" Text="Get details" OnClick="btnGetdetails_Click" /></td>
                </tr>
            </table>
            <p>Mandate Type <asp:DropDownList ID="ddlMandateType" runat="server" />
                <asp:ImageButton ID="imgInfo" runat="server" ImageUrl="~/Images/info.png" AlternateText="Info" OnClientClick="return ShowMandateInfo();" /></p>
            <p>Amount <asp:TextBox ID="txtAmount" runat="server" /></p>
            <asp:UpdatePanel ID="UpdatePanel1" runat="server">
                <ContentTemplate>
                    <p>Bank <asp:DropDownList ID="ddlBank" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlBank_SelectedIndexChanged" />
                        Account No <asp:DropDownList ID="ddlAccountNo" runat="server" />
                        <asp:Label ID="lblBankType" runat="server" /></p>
                    <p>IFSC Code <asp:TextBox ID="txtIFScCode" runat="server" MaxLength="11" /></p>
                </ContentTemplate>
            </asp:UpdatePanel>
            <p><asp:CheckBox ID="chkUntilCancel" runat="server" Text="Until cancelled" />
                To Date <uc:DateTimePickerUC ID="DateTimePickerUCTo" runat="server" /></p>
            <p>MICR Code <asp:TextBox ID="txtMICRCode" runat="server" MaxLength="9" /></p>
            <p><asp:Button ID="btnsave" runat="server" Text="Save" OnClick="btnsave_Click" />
                <asp:Button ID="btnClear" runat="server" Text="Clear" OnClick="btnClear_Click" /></p>
            <asp:Label ID="lblMsg1" runat="server" ForeColor="Red" />
            <asp:Label ID="Lbldisp" runat="server" ForeColor="Red" />
            <ft:FTWebLabel ID="lblMessage" runat="server" />
        </asp:Panel>
        <asp:Panel ID="pnlMandateView" runat="server" Visible="false">
            <asp:Label ID="Label1" runat="server" Text="Confirm the mandate details" />
            <table>
                <tr><td>Group Id</td><td><asp:Label ID="lblGroupId" runat="server" /></td></tr>
                <tr><td>Client Id</td><td><asp:Label ID="lblClientId" runat="server" /></td></tr>
                <tr><td>Mandate Type</td><td><asp:Label ID="lblMandateType" runat="server" /></td></tr>
                <tr><td>Amount</td><td><asp:Label ID="lblAmount" runat="server" /></td></tr>
                <tr><td>Bank</td><td><asp:Label ID="lblBank" runat="server" /></td></tr>
                <tr><td>Account No</td><td><asp:Label ID="lblAccountNo" runat="server" /></td></tr>
                <tr><td>IFSC Code</td><td><asp:Label ID="lblIFSCCode" runat="server" /></td></tr>
                <tr><td>MICR Code</td><td><asp:Label ID="lblMICRCode" runat="server" /></td></tr>
                <tr><td>From Date</td><td><asp:Label ID="lblFromDate" runat="server" /></td></tr>
                <tr><td>To Date</td><td><asp:Label ID="lblToDate" runat="server" /></td></tr>
            </table>
            <asp:Button ID="btnConfirm" runat="server" Text="Confirm" OnClick="btnConfirm_Click" />
            <asp:Button ID="btnEdit" runat="server" Text="Edit" OnClick="btnEdit_Click" />
            <asp:Label ID="Label2" runat="server" />
            <ft:FTWebLabel ID="FTWebLabel1" runat="server" />
        </asp:Panel>
    </form>
</body>
</html>
