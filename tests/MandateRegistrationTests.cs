/*
 * Integration tests for the mandate registration page. They sign in through a stub login page and
 * walk the form through bank selection, save, edit, clear, confirm and PDF download. Along the way
 * they check rendered fields, drop-down options, the stored mandate row and the PDF text. Get and
 * Post share strUrl and strPage, the last page and its address, so each step posts back to the
 * page the previous step returned. SaveMandate and Confirm chain these steps, and MandateColumn
 * reads tblMandate directly to check what the exchange reply left there.
 */
using System.Net;
using System.Text.RegularExpressions;
using Npgsql;
using UglyToad.PdfPig;
using Xunit;

//Drives the site that run.sh serves as a browser would: keeps the session cookie and posts back every hidden input
public class MandateRegistrationTests
{
    const string strSite = "http://127.0.0.1:8080";
    readonly HttpClient client = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() });
    HttpResponseMessage response;
    string strUrl, strPage;

    async Task Get(string strPath)
    {
        response = await client.GetAsync(strSite + strPath);
        // RequestUri is the address after any redirects HttpClient followed, which is how a
        // redirect to the login page is detected.
        strUrl = response.RequestMessage.RequestUri.ToString();
        strPage = await response.Content.ReadAsStringAsync();
    }

    async Task Post(params string[] arrFields)
    {
        // Captures only hidden inputs whose attributes appear in the order type, name, id, value,
        // such as the view state fields. Values for visible fields must be passed in arrFields.
        var dictForm = Regex.Matches(strPage, "<input type=\"hidden\" name=\"([^\"]+)\" id=\"[^\"]*\" value=\"([^\"]*)\"")
            .ToDictionary(m => m.Groups[1].Value, m => WebUtility.HtmlDecode(m.Groups[2].Value));
        // arrFields holds name and value pairs; a pair overrides any hidden field of the same
        // name.
        for (int i = 0; i < arrFields.Length; i += 2) dictForm[arrFields[i]] = arrFields[i + 1];
        response = await client.PostAsync(strUrl, new FormUrlEncodedContent(dictForm));
        strUrl = response.RequestMessage.RequestUri.ToString();
        strPage = await response.Content.ReadAsStringAsync();
    }

    async Task SignIn(string strUserId, string strGroupId, bool bAdmin)
    {
        await Get("/stubs/Login.aspx");
        await Post("txtUserId", strUserId, "txtGroupId", strGroupId, "chkAdmin", bAdmin ? "on" : "", "btnLogin", "Sign in");
    }

    //Client C1001 picks HDFC Bank and saves a mandate for its current account
    async Task SaveMandate(string strMandateType, bool bUntilCancel = false, string strAmount = "12345678.50")
    {
        await SignIn("C1001", "G01", false);
        // Setting __EVENTTARGET to ddlBank makes the page handle the post as a change of the bank
        // drop-down, which loads the accounts of bank 1.
        await Post("__EVENTTARGET", "ddlBank", "ddlBank", "1");
        await Post("ddlMandateType", strMandateType, "ddlBank", "1", "ddlAccountNo", "50200087654321", "txtAmount", strAmount, "txtMICRCode", "400240015",
            "DateTimePickerUCTo$txtDate", "10-12-2027", "chkUntilCancel", bUntilCancel ? "on" : "", "btnsave", "Save");
    }

    async Task<string> Confirm()
    {
        await Post("btnConfirm", "Confirm");
        // Returns the argument of the startup script's ConfirmMandateDialog call, or an empty
        // string when the page has no such call.
        return Regex.Match(strPage, "ConfirmMandateDialog\\('([^']*)'\\)").Groups[1].Value;
    }

    //A label's text, or an input's value
    string Field(string strId)
    {
        // Takes the first tag with exactly that id, plus the text up to the next tag.
        Match mTag = Regex.Match(strPage, "<[^<>]* id=\"" + strId + "\"[^<>]*>([^<]*)");
        // An input's value attribute takes precedence over inner text, so one helper reads both
        // labels and text boxes.
        Match mValue = Regex.Match(mTag.Value, "value=\"([^\"]*)\"");
        return WebUtility.HtmlDecode(mValue.Success ? mValue.Groups[1].Value : mTag.Groups[1].Value).Trim();
    }

    string[] Options(string strName, string strSelected = "")
    {
        // strName is a regular expression, so one call can cover several selects, returned in page
        // order. Passing selected="selected" with its trailing space limits the match to selected
        // options.
        return Regex.Matches(strPage, "<select name=\"" + strName + "\".*?</select>", RegexOptions.Singleline)
            .SelectMany(mSelect => Regex.Matches(mSelect.Value, "<option " + strSelected + "[^>]*>([^<]*)<")).Select(m => m.Groups[1].Value).ToArray();
    }

    static object MandateColumn(string strColumn, string strMandateId)
    {
        using var conn = new NpgsqlConnection("Host=127.0.0.1;Database=mfbackoffice;Username=mfadmin;Password=mfadmin");
        conn.Open();
        // Picks the newest row whose remarks match the LIKE pattern, which is the mandate the test
        // just confirmed.
        using var cmd = new NpgsqlCommand("SELECT " + strColumn + " FROM tblMandate WHERE sRemarks LIKE @p ORDER BY nMandateSeqNo DESC LIMIT 1", conn);
        cmd.Parameters.AddWithValue("p", strMandateId);
        return cmd.ExecuteScalar();
    }

    [Fact]
    public async Task SignedInClientOpensThePage_AdminSeesTheClientSearch()
    {
        await Get("/Admin/MF/frmMFMandateRegistration.aspx");
        // Without a session, the page redirects to the login stub.
        Assert.EndsWith("/stubs/Login.aspx", strUrl);

        await SignIn("C1001", "G01", false);
        Assert.Equal(new[] { "Select", "ISIP", "XSIP", "E-SIP" }, Options("ddlMandateType"));
        Assert.Equal(new[] { "Select", "HDFC Bank", "State Bank of India" }, Options("ddlBank"));
        // The end date defaults to twelve months from today, in dd-MM-yyyy form.
        Assert.Equal(DateTime.Today.AddMonths(12).ToString("dd-MM-yyyy"), Field("DateTimePickerUCTo_txtDate"));
        Assert.DoesNotContain("trClientdetails", strPage);

        await SignIn("ADMIN", "ADM", true);
        Assert.Equal(new[] { "Select", "G01", "G02" }, Options("ClientIdSearchUC\\$ddlGroupId"));
        // An admin sees no bank list until a client has been fetched.
        Assert.Empty(Options("ddlBank"));
    }

    [Fact]
    public async Task AdminGetDetailsListsTheClientsBanks()
    {
        await SignIn("ADMIN", "ADM", true);
        // The field names carry the ClientIdSearchUC$ prefix of the nested user control.
        await Post("ClientIdSearchUC$ddlGroupId", "G02", "ClientIdSearchUC$txtClientId", "C2001", "btnGetdetails", "Get details");
        Assert.Equal(new[] { "Select", "Axis Bank" }, Options("ddlBank"));
    }

    [Fact]
    public async Task AdminGetDetailsNeedsAClientOfTheGroup()
    {
        await SignIn("ADMIN", "ADM", true);
        await Post("ClientIdSearchUC$ddlGroupId", "G02", "ClientIdSearchUC$txtClientId", "", "btnGetdetails", "Get details");
        Assert.Equal("GroupId or ClientId not Selected", Field("lblMsg1"));
        await Post("ClientIdSearchUC$ddlGroupId", "G02", "ClientIdSearchUC$txtClientId", "C1001", "btnGetdetails", "Get details");
        // C1001 exists but belongs to G01, so this group and client pair fails validation.
        Assert.Equal("Client Id is not valid for the selected Group Id", Field("Lbldisp"));
        Assert.Empty(Options("ddlBank"));
    }

    [Fact]
    public async Task ChoosingABankListsItsAccountsWithIfscAndType()
    {
        await SignIn("C1001", "G01", false);
        await Post("__EVENTTARGET", "ddlBank", "ddlBank", "2");
        Assert.Equal(new[] { "Select", "30012345678" }, Options("ddlAccountNo"));
        Assert.Equal("SBIN0000456", Field("txtIFScCode"));
        Assert.Equal("Savings", Field("lblBankType"));
    }

    [Fact]
    public async Task SaveShowsTheMandateToConfirm()
    {
        await SaveMandate("X");
        // The amount 12345678.50 is shown as 12345678.5, the start date is today, and the end date
        // 10-12-2027 is shown as 10-Dec-2027.
        Assert.Equal(new[] { "G01", "C1001", "XSIP", "12345678.5", "HDFC Bank", "50200087654321", "HDFC0001234", "400240015", DateTime.Today.ToString("dd-MMM-yyyy"), "10-Dec-2027" },
            new[] { "lblGroupId", "lblClientId", "lblMandateType", "lblAmount", "lblBank", "lblAccountNo", "lblIFSCCode", "lblMICRCode", "lblFromDate", "lblToDate" }.Select(Field));

        //An amount that is no number stays on the form, to be neither shown nor confirmed as 0
        await SaveMandate("X", strAmount: "abc");
        Assert.DoesNotContain("btnConfirm", strPage);
        Assert.Equal("abc", Field("txtAmount"));
    }

    [Fact]
    public async Task EditReturnsToTheFormWithTheSavedValues()
    {
        await SaveMandate("X");
        await Post("btnEdit", "Edit");
        // The pattern ddl\w+ covers every drop-down, and the selected filter returns the three
        // restored choices in page order.
        Assert.Equal(new[] { "XSIP", "HDFC Bank", "50200087654321" }, Options("ddl\\w+", "selected=\"selected\" "));
        Assert.Equal(new[] { "12345678.5", "HDFC0001234", "400240015", "10-12-2027" }, new[] { "txtAmount", "txtIFScCode", "txtMICRCode", "DateTimePickerUCTo_txtDate" }.Select(Field));
    }

    [Fact]
    public async Task ClearEmptiesTheFormAndTheClientSearch()
    {
        await SignIn("ADMIN", "ADM", true);
        await Post("ClientIdSearchUC$ddlGroupId", "G02", "ClientIdSearchUC$txtClientId", "C2001", "btnGetdetails", "Get details");
        await Post("ddlMandateType", "I", "txtAmount", "500", "btnClear", "Clear");
        Assert.Equal(new[] { "Select", "Select" }, Options("(ddlMandateType|ClientIdSearchUC\\$ddlGroupId)", "selected=\"selected\" "));
        Assert.Equal(new[] { "", "" }, new[] { "txtAmount", "ClientIdSearchUC_txtClientId" }.Select(Field));
    }

    [Fact]
    public async Task ConfirmRegistersWithTheExchangeWhichRefusesAMandateWithoutType()
    {
        await SaveMandate("I");
        // The dialog argument is the response string followed by two more pipe-separated parts.
        // The numeric mandate id is captured, and it must match the stored sMandateId.
        Match mReply = Regex.Match(await Confirm(), "^MANDATE REGISTRATION DONE SUCCESSFULLY, Mandate Id (\\d+)\\|I\\|1$");
        Assert.True(mReply.Success);
        Assert.Equal(mReply.Groups[1].Value, MandateColumn("sMandateId", "MANDATE REGISTRATION DONE%"));

        await SaveMandate("0");
        Assert.Equal("FAILED: INVALID MANDATE TYPE|0|0", await Confirm());
        // A refused mandate keeps a NULL sMandateId, stored through NULLIF.
        Assert.Equal(DBNull.Value, MandateColumn("sMandateId", "FAILED: INVALID MANDATE TYPE"));
    }

    [Fact]
    public async Task GeneratePdfDownloadsTheFilledMandateForm()
    {
        await SaveMandate("E", bUntilCancel: true);
        string strMandateId = Regex.Match(await Confirm(), "Mandate Id (\\d+)").Groups[1].Value;
        await Post("btnGeneratePdf", "Generate PDF");
        // The download's file name is the client id followed by the exchange mandate id.
        Assert.Equal("attachment; filename=C1001_" + strMandateId + ".pdf", response.Content.Headers.GetValues("Content-Disposition").Single());
        using var pdf = PdfDocument.Open(await response.Content.ReadAsByteArrayAsync());
        string strText = string.Join(" ", pdf.GetPage(1).GetWords());
        Assert.Contains(strMandateId, strText);
        Assert.Contains("HDFC0001234", strText);
        // This is 12345678.50 spelled in Indian numbering, as NumberToWords builds it.
        Assert.Contains("Rupees One Crore Twenty Three Lakh Forty Five Thousand Six Hundred Seventy Eight and Fifty Paise Only", strText);
        Assert.Contains(DateTime.Today.ToString("dd MM yyyy"), strText);
        // With until-cancel checked, the form carries an end date 99 years after today.
        Assert.Contains(DateTime.Today.AddYears(99).ToString("dd MM yyyy"), strText);

        //The download ends the response on its thread; the requests after it must not fail
        await Get("/Admin/MF/frmMFMandateRegistration.aspx");
        // Twenty bank postbacks after the download must each return 200 OK.
        for (int i = 0; i < 20; i++)
        {
            await Post("__EVENTTARGET", "ddlBank", "ddlBank", "1");
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
        }
    }
}
