<%@ WebHandler Language="C#" Class="BSEMandate" %>
// Stand-in for BSE's mandate registration, which cannot be had here. It takes what MFManager.SubmitMandate sends,
// param = client code|amount|mandate type|account no|account type|IFSC|MICR|start date|end date (dates dd-MMM-yyyy),
// checks it as the exchange would and answers 100|message|new mandate id, or 101|reason.
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;

public class BSEMandate : IHttpHandler
{
    static long nLastMandateId = DateTime.UtcNow.Ticks / 10000000 % 10000000000;

    public bool IsReusable { get { return true; } }

    public void ProcessRequest(HttpContext context)
    {
        string[] arrParam = (context.Request.Form["param"] ?? "").Split('|');
        double dblAmount;
        DateTime dtStart = DateTime.MinValue, dtEnd = DateTime.MinValue;
        string strReason = null;
        if (arrParam.Length != 9) strReason = "FAILED: INVALID REQUEST";
        else if (!Regex.IsMatch(arrParam[0], "^[A-Za-z0-9]{1,10}$")) strReason = "FAILED: INVALID CLIENT CODE";
        else if (!Regex.IsMatch(arrParam[3], "^[0-9]{9,18}$")) strReason = "FAILED: INVALID ACCOUNT NUMBER";
        else if (!Regex.IsMatch(arrParam[5], "^[A-Z]{4}0[A-Z0-9]{6}$")) strReason = "FAILED: INVALID IFSC CODE";
        else if (!double.TryParse(arrParam[1], NumberStyles.Float, CultureInfo.InvariantCulture, out dblAmount) || dblAmount <= 0) strReason = "FAILED: AMOUNT MUST BE ABOVE ZERO";
        else if (!Regex.IsMatch(arrParam[2], "^[IXE]$")) strReason = "FAILED: INVALID MANDATE TYPE";
        else if (!DateTime.TryParseExact(arrParam[7], "dd-MMM-yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out dtStart)
            || !DateTime.TryParseExact(arrParam[8], "dd-MMM-yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out dtEnd) || dtStart > dtEnd)
            strReason = "FAILED: INVALID START OR END DATE";
        context.Response.ContentType = "text/plain";
        context.Response.Write(strReason == null ? "100|MANDATE REGISTRATION DONE SUCCESSFULLY|" + Interlocked.Increment(ref nLastMandateId) : "101|" + strReason);
    }
}
