/*
 * Registers a bank mandate for a mutual fund client and fills a mandate PDF for it. On the first
 * request, Page_Load binds the mandate types and the default end date; non-admin users get their
 * banks at once, while admin users pick a group and client and press Get details. Choosing a bank
 * loads its accounts. Save copies the inputs into a read-only confirmation panel, and Confirm
 * submits them, storing the returned code in session under "MandateSeqNo". Generate PDF reads that
 * session value, loads the mandate report and stamps the template. The str* fields start empty on
 * every request, so handlers that use them refill them first through GetClientMandateDetails.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using FT;
using FT.MutualFundBL;
using FT.GenericBL;
using iTextSharp.text;
using iTextSharp.text.pdf;
using System.IO;
using ListItem = System.Web.UI.WebControls.ListItem;

public class Admin_MF_frmMFMandateRegistration : FT.BasePage, System.Web.SessionState.IRequiresSessionState
{
    /// <summary>
    /// Server controls declared in the page markup, bound to these fields by matching ID.
    /// </summary>
    protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
    protected global::System.Web.UI.ScriptManager smMandateRegister;
    protected global::System.Web.UI.WebControls.Button btnGeneratePdf;
    protected global::System.Web.UI.WebControls.HiddenField hidExcelPath;
    protected global::System.Web.UI.WebControls.HiddenField hidDBFPath;
    protected global::System.Web.UI.WebControls.HiddenField hidRemittPath;
    protected global::UserControls_ClientIdUC ClientIdSearchUC;
    protected global::System.Web.UI.WebControls.Button btnGetdetails;
    protected global::System.Web.UI.HtmlControls.HtmlTableRow trClientdetails;
    protected global::System.Web.UI.WebControls.DropDownList ddlMandateType;
    protected global::System.Web.UI.WebControls.ImageButton imgInfo;
    protected global::System.Web.UI.WebControls.TextBox txtAmount;
    protected global::System.Web.UI.WebControls.DropDownList ddlBank;
    protected global::System.Web.UI.WebControls.DropDownList ddlAccountNo;
    protected global::System.Web.UI.UpdatePanel UpdatePanel1;
    protected global::System.Web.UI.WebControls.CheckBox chkUntilCancel;
    protected global::DateTimePickerUC DateTimePickerUCTo;
    protected global::System.Web.UI.WebControls.TextBox txtIFScCode;
    protected global::System.Web.UI.WebControls.TextBox txtMICRCode;
    protected global::System.Web.UI.WebControls.Label lblMsg1;
    protected global::System.Web.UI.WebControls.Button btnsave;
    protected global::System.Web.UI.WebControls.Button btnClear;
    protected global::System.Web.UI.WebControls.Label Lbldisp;
    protected global::FTWebControl.FTWebLabel lblMessage;
    protected global::System.Web.UI.WebControls.Panel pnlMandateAdd;
    protected global::System.Web.UI.WebControls.Label lblGroupId;
    protected global::System.Web.UI.WebControls.Label lblClientId;
    protected global::System.Web.UI.WebControls.Label lblMandateType;
    protected global::System.Web.UI.WebControls.Label lblAmount;
    protected global::System.Web.UI.WebControls.Label lblBank;
    protected global::System.Web.UI.WebControls.Label lblAccountNo;
    protected global::System.Web.UI.WebControls.Label lblFromDate;
    protected global::System.Web.UI.WebControls.Label lblToDate;
    protected global::System.Web.UI.WebControls.Label lblIFSCCode;
    protected global::System.Web.UI.WebControls.Label lblMICRCode;
    protected global::System.Web.UI.WebControls.Label Label1;
    protected global::System.Web.UI.WebControls.Button btnConfirm;
    protected global::System.Web.UI.WebControls.Button btnEdit;
    protected global::System.Web.UI.WebControls.Label Label2;
    protected global::FTWebControl.FTWebLabel FTWebLabel1;
    protected global::System.Web.UI.WebControls.Panel pnlMandateView;
    protected global::System.Web.UI.WebControls.Label lblBankType;
    protected global::System.Web.UI.HtmlControls.HtmlForm frmMandateRegistration;

    /// <summary>
    /// Per-request copies of the form inputs, written by GetClientMandateDetails; they do not
    /// survive a postback.
    /// </summary>
    string strClientId = string.Empty;
    string strGroupId = string.Empty;
    string strSelGroupId = string.Empty;    
    string strMandateType = string.Empty;
    string strBank = string.Empty;
    string strAccountNo = string.Empty;
    string strIFSCcode = string.Empty;
    string strMICRCode = string.Empty;
    string strFromDate = string.Empty;
    string strToDate = string.Empty;
    /// <summary>
    /// Recomputed in Page_Load on every request, including postbacks, in dd-MM-yyyy form.
    /// </summary>
    public string strdefaultToDate = string.Empty;
    public string strdefaultMaxToDate = string.Empty;
    double dblAmount;   
    bool bAdminUser;
    string strMFConnString;
    /// <summary>
    /// Message texts loaded from codes MF266, MF267 and MF268 on every request.
    /// </summary>
    public string strISIPMsg = string.Empty;
    public string strXSIPMsg = string.Empty;
    public string strESIPMsg = string.Empty;
    public static int nMandateSeqNo;
    /// <summary>
    /// Set when the page instance is built, so it holds the current day of each request in
    /// dd-MM-yyyy form.
    /// </summary>
    protected string strCurrentDate = DateTime.Now.ToString("dd-MM-yyyy");
    protected System.Web.Profile.DefaultProfile Profile
    {
        get { return (System.Web.Profile.DefaultProfile)this.Context.Profile; }
    }
    protected HttpApplication ApplicationInstance
    {
        get { return this.Context.ApplicationInstance; }
    }
    protected void Page_Load(object sender, EventArgs e)
    {
        // These messages and the two default dates are set before the postback check, so they are
        // fresh on every request.
        strISIPMsg = MsgManager.GetMsgCodeValue("MF266");
        strXSIPMsg = MsgManager.GetMsgCodeValue("MF267");
        strESIPMsg = MsgManager.GetMsgCodeValue("MF268");

        //Set 99 years from current date as default MAX To Date
        strdefaultMaxToDate = DateTime.Today.AddYears(99).ToString("dd-MM-yyyy");

        //Set default date range 
        strdefaultToDate = DateTime.Today.AddMonths(Convert.ToInt32(MFConfigManager.MF_MANDATE_DEFAULT_MONTH_RANGE)).ToString("dd-MM-yyyy");

        // Binding happens only on the first request; later postbacks keep list items and picker
        // text through view state.
        if (!Page.IsPostBack)
        {
            ClientIdSearchUC.BindGroupId();
            ClientIdSearchUC.GroupIdControl.Focus();
            // The month range comes from configuration through Convert.ToInt32, so a range of 12
            // gives today plus 12 months, and a non-numeric setting throws before any binding.
            DateTimePickerUCTo.Text = strdefaultToDate;
            BindMandateType();
            // Non-admins take their client and group from the session, so the client search row is
            // hidden and banks can be bound immediately.
            if (!GenericConfigManager.IsAdminUser)
            {
                trClientdetails.Visible = false;
                BindBankddl();
            }
        }
    }

    /// <summary>
    /// Puts the entry form back to its first-load state; it is called by the Clear button and after
    /// a submit.
    /// </summary>
    private void ClearFields()
    {
        try
        {
            // All resets share one try, so an exception at any step is logged and the remaining
            // resets are skipped.
            ddlMandateType.SelectedIndex = 0;
            ddlBank.SelectedIndex = 0;
            ddlAccountNo.SelectedIndex = 0;
            ddlAccountNo.Items.Clear();
            ClientIdSearchUC.ClearFields();
            lblMsg1.Text = "";

            // Uses the default end date that Page_Load computed for this request.
            DateTimePickerUCTo.Text = strdefaultToDate;
            ClientIdSearchUC.GroupIdControl.Focus();
            txtAmount.Text = string.Empty;
            txtIFScCode.Text = string.Empty;
            txtMICRCode.Text = string.Empty;
            chkUntilCancel.Checked = false;
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("frmMFMandateRegistration.aspx", "ClearFields", ex.Message);
        }
    }

    protected void btnClear_Click(object sender, EventArgs e)
    {
        ClearFields();
    }

    /// <summary>
    /// Save only moves the form to the confirmation view; nothing is submitted until Confirm.
    /// </summary>
    protected void btnsave_Click(object sender, EventArgs e)
    {
        try
        {
            ConfirmMandateDetails();
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("frmMFMandateRegistration.aspx", "btnsave_Click", ex.Message);
        }
    }

    /// <summary>
    /// Fills the bank list for the current client; it runs on the first non-admin load and on Get
    /// details.
    /// </summary>
    public void BindBankddl()
    {
        try
        {
            // Its result is ignored because only the client and group ids are needed here. Those
            // ids are assigned before the dropdown reads that can throw while no account is
            // selected yet.
            GetClientMandateDetails();
            // The empty third argument asks for bank details without a bank filter, unlike
            // BindAccountddl.
            DataSet dsBankDetails = MFManager.GetUserBankDetails(strClientId, strGroupId, "");
            // With zero rows the existing bank items stay as they were.
            if (dsBankDetails.Tables[0].Rows.Count > 0)
            {
                ddlBank.Items.Clear();
                // AppendDataBoundItems keeps the "Select" item at index 0, with value "0", ahead
                // of the bound banks.
                ddlBank.AppendDataBoundItems = true;
                ddlBank.Items.Add(new ListItem("Select", "0"));
                ddlBank.DataSource = dsBankDetails;
                ddlBank.DataTextField = "sBankName";
                ddlBank.DataValueField = "sBankId";
                ddlBank.DataBind();
            }
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("frmMFMandateRegistration.aspx", "BindBankddl", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }
    }

    /// <summary>
    /// Fills the account list for the selected bank. The parameters shadow the page fields of the
    /// same names.
    /// </summary>
    public void BindAccountddl(string strClientId, string strGroupId)
    {
        try
        {          
            DataSet dsBankDetails = MFManager.GetUserBankDetails(strClientId, strGroupId, ddlBank.SelectedValue);
            // The list is cleared before the row check, so a bank with no rows leaves an empty
            // account list.
            ddlAccountNo.Items.Clear();
            if (dsBankDetails.Tables[0].Rows.Count > 0)
            {
                ddlAccountNo.AppendDataBoundItems = true;
                ddlAccountNo.Items.Add(new ListItem("Select", "0"));
                ddlAccountNo.DataSource = dsBankDetails;
                ddlAccountNo.DataTextField = "sAccountNo";
                ddlAccountNo.DataValueField = "sAccountNo";
                ddlAccountNo.DataBind();
                // IFSC and account type come from the first row only, whichever account the user
                // later picks. A database null is not C# null, so it turns into an empty string
                // through ToString.
                if (dsBankDetails.Tables[0].Rows[0]["sIFSC"] != null)
                {
                    txtIFScCode.Text = dsBankDetails.Tables[0].Rows[0]["sIFSC"].ToString();
                }
                if (dsBankDetails.Tables[0].Rows[0]["sAccountTypeDesc"] != null)
                {
                    // The account type label is later copied into the submitted mandate as
                    // BankAccountType.
                    lblBankType.Text = dsBankDetails.Tables[0].Rows[0]["sAccountTypeDesc"].ToString();
                }
            }
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("frmMFMandateRegistration.aspx", "BindAccountddl", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }
    }

    protected void btnGetdetails_Click(object sender, EventArgs e)
    {
        BindBankddl();
    }
    /// <summary>
    /// Reloads the accounts for the new bank unless the selected value is "All".
    /// </summary>
    protected void ddlBank_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (ddlBank.SelectedValue != "All")
        {
            GetClientMandateDetails();
            BindAccountddl(strClientId, strGroupId);
        }
    }
    /// <summary>
    /// Shows the confirmation panel; nothing changes if the inputs fail to read.
    /// </summary>
    public void ConfirmMandateDetails()
    {
        try
        {
            if (!GetClientMandateDetails()) return;

            lblGroupId.Text = strGroupId;
            lblClientId.Text = strClientId;
            lblMandateType.Text = strMandateType;
            lblAmount.Text = Convert.ToString(dblAmount);
            lblBank.Text = strBank;
            lblAccountNo.Text = strAccountNo;
            lblIFSCCode.Text = strIFSCcode;
            lblMICRCode.Text = strMICRCode;
            // strFromDate is still in dd-MM-yyyy form and is converted here. strToDate was already
            // converted inside GetClientMandateDetails.
            lblFromDate.Text = MFCommonMethods.ConvertToNormalDate(strFromDate);
            lblToDate.Text = strToDate;
           
            
            pnlMandateAdd.Visible = false;
            pnlMandateView.Visible = true;
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("frmMFMandateRegistration.aspx", "ConfirmMandateDetails", ex.Message);
        }
    }

    /// <summary>
    /// Reads the client, group and form inputs into the page fields and returns false on a
    /// validation failure or any exception. Fields assigned before the failure keep their new
    /// values.
    /// </summary>
    public bool GetClientMandateDetails()
    {
        try
        {
            if (FT.GenericBL.GenericConfigManager.IsAdminUser)
            {
                // Fails when the client id or the group id is blank. A group id of "Select" is not
                // blank, so it passes this check.
                if (ClientIdSearchUC.ClientId.Trim().Length == 0 ||
                    (ClientIdSearchUC.GroupId.Trim().Length == 0 && ClientIdSearchUC.GroupId.Trim() != "Select"))
                {
                    lblMsg1.Text = "GroupId or ClientId not Selected";
                    return false;
                }

                strClientId = ClientIdSearchUC.ClientId.Trim();
                strGroupId = ClientIdSearchUC.GroupId.Trim();
                // A failed client check writes to Lbldisp, not lblMsg1 like the blank-id case
                // above.
                if (!ClientIdSearchUC.ValidateClientId(strClientId, strGroupId))
                {
                    Lbldisp.Text = MsgManager.GetMsgCodeValue("WA287");
                    return false;
                }

                strGroupId = ClientIdSearchUC.GroupId.Trim();
                strSelGroupId = ClientIdSearchUC.GroupId.Trim();
            }
            else
            {
                // Non-admins always act as the logged-in user, whatever the search control holds.
                strClientId = FT.SessionManager.GetLoggedinUser.UserId;
                strGroupId = FT.SessionManager.GetLoggedinUser.GroupId;
                strSelGroupId = strGroupId;
            }
            
            // The mandate always starts today; only the end date is chosen by the user.
            strFromDate = DateTime.Today.ToString("dd-MM-yyyy");
            // Until-cancel replaces the picker date with the 99-year maximum computed in
            // Page_Load.
            if (chkUntilCancel.Checked)
            {
                strToDate = MFCommonMethods.ConvertToNormalDate(strdefaultMaxToDate);
            }
            else
            {
                strToDate = MFCommonMethods.ConvertToNormalDate(DateTimePickerUCTo.Text.Trim());
            }
            // SelectedItem is null on an empty list, for example when no bank was chosen, so the
            // dereference throws and the method returns false.
            strMandateType = ddlMandateType.SelectedItem.Text;
            strBank = ddlBank.SelectedItem.Text;
            strAccountNo = ddlAccountNo.SelectedItem.Text;
            strIFSCcode = txtIFScCode.Text.Trim();
            strMICRCode = txtMICRCode.Text.Trim();
            // A blank amount leaves dblAmount as it was, which is 0 on a fresh request.
            // Non-numeric text throws FormatException and the method returns false.
            if (!string.IsNullOrEmpty(txtAmount.Text.Trim()))
            {
                dblAmount = Convert.ToDouble(txtAmount.Text.Trim());
            }
            return true;
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("frmMFMandateRegistration.aspx", "GetClientMandateDetails", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
            return false;
        }
    }

    /// <summary>
    /// Submits the mandate built from the entry controls, resets the form, and reports the outcome
    /// through a client-side dialog.
    /// </summary>
    protected void btnConfirm_Click(object sender, EventArgs e)
    {
        try
        {
            FT.MutualFundBL.MandateDetails md = new MandateDetails();
            // The values are read again from the input controls, not from the confirmation labels.
            if (!GetClientMandateDetails()) return;
            md.ExchangeCode = (int)FT.MutualFundBL.MFEnums.ExchangeCode.BSE;
            md.MandateMode = ((int)FT.MutualFundBL.MFEnums.MandateMode.USER_REGISTRATION).ToString();            
            md.UserId = strClientId;
            md.GroupId = strGroupId;
            // The item value is the one-letter code from BindMandateType: I, X or E, or '0' for
            // the Select item.
            md.MandateType = Convert.ToChar(ddlMandateType.SelectedItem.Value);
            md.BankId = ddlBank.SelectedItem.Value.Trim();
            md.BankAccountNo = ddlAccountNo.SelectedItem.Value.Trim();
            md.Amount = dblAmount;
            // The start date goes through the same conversion as the confirmation label, so it
            // matches the format of EndDate.
            md.StartDate = MFCommonMethods.ConvertToNormalDate(strFromDate);
            md.EndDate = strToDate;
            md.IFSCCode = strIFSCcode;
            md.MICRCode = strMICRCode;
            md.BankAccountType = lblBankType.Text;
            md.ClientIPAddress = FT.Utility.GetClientIpAddress(this.Page);
            md.ServerIPAddress = FT.Utility.GetWebServerIPAddress();
            FT.GenericBL.GenericResponse rms;
            rms = MFManager.SubmitMandate(md,"");           
            // The form is reset before the response is inspected; md keeps its own copy of the
            // values that were sent.
            ClearFields();
            pnlMandateAdd.Visible = true;
            pnlMandateView.Visible = false;
            if (rms.ResponseStatus)
            {
                // Stored only on success. btnGeneratePdf treats a missing or non-int value as
                // sequence 0.
                Session["MandateSeqNo"] = rms.ResponseCode;
            }
            // The dialog gets one argument: response text, mandate type letter, and 1 or 0 for
            // success, separated by '|'.
            Page.ClientScript.RegisterStartupScript(this.GetType(), "MandateRegistration", "ConfirmMandateDialog('" + rms.ResponseString + "|" + md.MandateType  + "|" + Convert.ToInt32(rms.ResponseStatus) + "');", true);
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("frmMFMandateRegistration.aspx", "btnConfirm_Click", ex.Message);
        }
    }

    /// <summary>
    /// Returns from the confirmation view to the entry panel with the values put back into the
    /// controls.
    /// </summary>
    protected void btnEdit_Click(object sender, EventArgs e)
    {
        try
        {
            GetClientMandateDetails();
            ClientIdSearchUC.GroupIdControl.Text = strGroupId;
            ClientIdSearchUC.ClientIdControl.Text = strClientId;
            ddlMandateType.SelectedItem.Text = strMandateType;
            ddlBank.SelectedItem.Text = strBank;
            ddlAccountNo.SelectedItem.Text = strAccountNo;
            txtAmount.Text = Convert.ToString(dblAmount);
            txtIFScCode.Text = strIFSCcode;
            txtMICRCode.Text = strMICRCode;
            // The to date held in strToDate is parsed as dd-MMM-yyyy and rewritten as dd-MM-yyyy
            // for the picker. If parsing fails, the exception is logged and the panels stay
            // unchanged.
            DateTimePickerUCTo.Text = DateTime.ParseExact(strToDate, "dd-MMM-yyyy", CultureInfo.InvariantCulture).ToString("dd-MM-yyyy");           
            pnlMandateAdd.Visible = true;
            pnlMandateView.Visible = false;
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("frmMFMandateRegistration.aspx", "btnEdit_Click", ex.Message);
        }
    }
    /// <summary>
    /// Fills the mandate type list with a selected "Select" item of value "0" and three items coded
    /// I, X and E, whose texts come from configuration.
    /// </summary>
    protected void BindMandateType()
    {
        try
        {
            ddlMandateType.Items.Clear();
            ListItem selectItem = new ListItem("Select", "0");
            selectItem.Selected = true;
            ddlMandateType.Items.Add(selectItem);
            ddlMandateType.Items.Add(new ListItem(MFConfigManager.MF_MANDATETYPE_ISIP_TEXT_FIELD, "I"));
            ddlMandateType.Items.Add(new ListItem(MFConfigManager.MF_MANDATETYPE_XSIP_TEXT_FIELD, "X"));
            ddlMandateType.Items.Add(new ListItem(MFConfigManager.MF_MANDATETYPE_ESIP_TEXT_FIELD, "E"));
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("frmMFMandateRegistration.aspx", "BindMandateType", ex.Message);
        }
    }

    /// <summary>
    /// Builds a filled, flattened mandate PDF for the mandate saved in session and sends it as a
    /// download.
    /// </summary>
    protected void btnGeneratePdf_Click(object sender, EventArgs e)
    {
        try
        {
            object sessionSeqNo = Session["MandateSeqNo"];
            // A missing session entry, or one that is not an int, gives 0.
            int mandateSeqNo = sessionSeqNo is int ? (int)sessionSeqNo : 0;
            GenericResponse mandateResp = MFManager.GetMandateReport(mandateSeqNo, FT.GenericBL.GenericConfigManager.WEBADMIN_CONN_STRING, "", "", "", "0", "0", "0", "", "", false);
            if (mandateResp.ResponseStatus)
            {
                DataTable dt = mandateResp.ResponseDataset.Tables[0];
                // Only the first report row is used; an empty table throws at Rows[0] and is
                // logged. A mandate without an id gets a message and no file.
                if (string.IsNullOrEmpty(dt.Rows[0]["sMandateId"].ToString()))
                {
                    BasePage.ShowCustomizedErrorMessage("Mandate Registered Offline,So Unable to Generate PDF", this.Page, this.GetType());
                    return;
                }
                string src = Server.MapPath("~/MF/Mandate/Input_Mandate.pdf");
                string dest = "";
                PdfReader reader = new PdfReader(src);
                StringBuilder fieldNames = new StringBuilder();
                foreach (KeyValuePair<string, AcroFields.Item> element in reader.AcroFields.Fields)
                {
                    fieldNames.Append(element.Key + System.Environment.NewLine);
                }

                string fields = fieldNames.ToString();
                string UMRNPDF, bankAccountNoPDF, bankCodePDF, mobilePDF, clientPDF, authorizePDF, bankNamePDF, IFSCPDF, MICRPDF, ReferencePDF, uccPDF;
                string EmailPDF, AmountInWordsPDF, AmountPDF;
                UMRNPDF = dt.Rows[0]["UMRN"].ToString();
                bankAccountNoPDF = dt.Rows[0]["sAccountNo"].ToString();
                bankCodePDF = dt.Rows[0]["BANKCODE"].ToString();
                clientPDF = dt.Rows[0]["sClientID"].ToString();
                authorizePDF = dt.Rows[0]["Authorize"].ToString();
                bankNamePDF = dt.Rows[0]["sBankName"].ToString();
                IFSCPDF = dt.Rows[0]["sIFSCCode"].ToString();
                MICRPDF = dt.Rows[0]["sMICRCode"].ToString();
                ReferencePDF = dt.Rows[0]["sMandateId"].ToString();
                uccPDF = dt.Rows[0]["sBSEUCC"].ToString();
                // Mobile number and email are stored as compressed bytes and decompressed here. A
                // database null would fail the byte[] cast.
                mobilePDF = GenericMethods.UnCompress((Byte[])dt.Rows[0]["sMobileNo"]);
                EmailPDF = GenericMethods.UnCompress((Byte[])dt.Rows[0]["sEmail"]);
                AmountPDF = dt.Rows[0]["nAmount"].ToString();
                AmountInWordsPDF = dt.Rows[0]["sAmountInWords"].ToString();
                
                string day, month, year, startDay, startMonth, startYear, endDay, endMonth, endYear;

                // Each date column is read as yyyyMMdd: characters 0–3 give the year, 4–5 the
                // month and 6–7 the day, each written to its own form field. A value shorter than
                // eight characters throws.
                char[] chrDate = dt.Rows[0]["Date"].ToString().ToCharArray();
                day = chrDate[6].ToString() + chrDate[7].ToString();
                month = chrDate[4].ToString() + chrDate[5].ToString();
                year = chrDate[0].ToString() + chrDate[1].ToString() + chrDate[2].ToString() + chrDate[3].ToString();

                char[] chrStartDate = dt.Rows[0]["StartDate"].ToString().ToCharArray();
                startDay = chrStartDate[6].ToString() + chrStartDate[7].ToString();
                startMonth = chrStartDate[4].ToString() + chrStartDate[5].ToString();
                startYear = chrStartDate[0].ToString() + chrStartDate[1].ToString() + chrStartDate[2].ToString() + chrStartDate[3].ToString();

                char[] chrEndDate = dt.Rows[0]["EndDate"].ToString().ToCharArray();
                endDay = chrEndDate[6].ToString() + chrEndDate[7].ToString();
                endMonth = chrEndDate[4].ToString() + chrEndDate[5].ToString();
                endYear = chrEndDate[0].ToString() + chrEndDate[1].ToString() + chrEndDate[2].ToString() + chrEndDate[3].ToString();

                //create new file for PDF                
                dest = Server.MapPath("~/MF/Mandate/" + clientPDF + "_" + ReferencePDF + ".pdf");
                // A fresh reader is opened for the stamper, separate from the one used to list
                // field names.
                reader = new PdfReader(src);
                PdfStamper stamp = new PdfStamper(reader, new FileStream(dest, FileMode.Create));
              AcroFields fields1 = stamp.AcroFields;
                System.util.INullValueDictionary<String, String> info = reader.Info;

                // Field names must match the template's form fields exactly.
                fields1.SetField("txtUMRN", UMRNPDF);
                fields1.SetField("txtBankCode", bankCodePDF);
                fields1.SetField("txtUtilityCode", "");
                fields1.SetField("txtPhone", mobilePDF);
                fields1.SetField("txtBankcAcNo", bankAccountNoPDF);
                fields1.SetField("txtMICR", MICRPDF);
                fields1.SetField("txtIFSC", IFSCPDF);
                fields1.SetField("txtBankName", bankNamePDF);
                fields1.SetField("txtReference1", ReferencePDF);
                fields1.SetField("txtReference2", uccPDF);
                fields1.SetField("txtAmtOfRupees", AmountInWordsPDF);
                fields1.SetField("txtRupees", AmountPDF);
                fields1.SetField("txtEmail", EmailPDF);
                fields1.SetField("txtDay", day);
                fields1.SetField("txtMonth", month);
                fields1.SetField("txtYear", year);
                fields1.SetField("txtFromDay", startDay);
                fields1.SetField("txtFromMonth", startMonth);
                fields1.SetField("txtFromYear", startYear);
                fields1.SetField("txtToDay", endDay);
                fields1.SetField("txtToMonth", endMonth);
                fields1.SetField("txtToYear", endYear);
                fields1.SetField("chkCreate", "Yes");
                fields1.SetField("chkPresented", "Yes");
                fields1.SetField("chkMaxAmt", "Yes");
               
                fields1.SetField("Tab1", "");
                fields1.SetField("Tab2", "");
                fields1.SetField("Tab3", "");
                // The field named "1" receives the Authorize column; "2" and "3" are left blank.
                fields1.SetField("1", authorizePDF);
                fields1.SetField("2", "");
                fields1.SetField("3", "");

                // Flattening turns the filled fields into fixed page content. Close writes the
                // file and closes the output stream, which must happen before it is sent.
                stamp.FormFlattening = true;
                stamp.Close();

                Response.ContentType = "Application/pdf";
                Response.AppendHeader("Content-Disposition", "attachment; filename="+ clientPDF + "_" + ReferencePDF + ".pdf");
                // Sends the same path that was just written under ~/MF/Mandate.
                Response.TransmitFile(Server.MapPath("~/MF/Mandate/" + clientPDF + "_" + ReferencePDF + ".pdf"));
                // Response.End ends the request by raising ThreadAbortException, so the catch
                // below also sees it and logs it.
                Response.End();
            }
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("frmMFMandateRegistration.aspx", "btnGeneratePdf_Click", ex.Message);
        }
    }
}
