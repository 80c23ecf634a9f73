/*
 * Business logic for mutual fund mandates: bank lookups for a client, saving a mandate and
 * registering it with the exchange over HTTP, and reading a saved mandate back with its amount
 * spelled out in Indian-numbering words. SubmitMandate inserts a tblMandate row and posts the
 * details to the configured exchange URL. It then updates that same row, found by its sequence
 * number, with the exchange's mandate id and remarks. GetMandateReport later reads the row back by
 * that sequence number. Database access goes through DBManager, and failures are logged by
 * ErrorLog and reported through GenericResponse rather than thrown.
 */
using System;
using System.Configuration;
using System.Data;
using System.Globalization;
using System.Net;
using System.Web;
using FT.GenericBL;

namespace FT.MutualFundBL
{
    public static class MFConfigManager
    {
        public static string MF_MANDATE_DEFAULT_MONTH_RANGE { get { return ConfigurationManager.AppSettings["MF_MANDATE_DEFAULT_MONTH_RANGE"]; } }
        public static string MF_MANDATETYPE_ISIP_TEXT_FIELD { get { return ConfigurationManager.AppSettings["MF_MANDATETYPE_ISIP_TEXT_FIELD"]; } }
        public static string MF_MANDATETYPE_XSIP_TEXT_FIELD { get { return ConfigurationManager.AppSettings["MF_MANDATETYPE_XSIP_TEXT_FIELD"]; } }
        public static string MF_MANDATETYPE_ESIP_TEXT_FIELD { get { return ConfigurationManager.AppSettings["MF_MANDATETYPE_ESIP_TEXT_FIELD"]; } }
        public static string BSE_MANDATE_URL { get { return ConfigurationManager.AppSettings["BSE_MANDATE_URL"]; } }
    }

    public class MFEnums
    {
        public enum ExchangeCode { BSE = 1 }
        public enum MandateMode { USER_REGISTRATION = 1 }
    }

    public class MandateDetails
    {
        public int ExchangeCode { get; set; }
        public string MandateMode { get; set; }
        public string UserId { get; set; }
        public string GroupId { get; set; }
        public char MandateType { get; set; }
        public string BankId { get; set; }
        public string BankAccountNo { get; set; }
        public double Amount { get; set; }
        public string StartDate { get; set; }
        public string EndDate { get; set; }
        public string IFSCCode { get; set; }
        public string MICRCode { get; set; }
        public string BankAccountType { get; set; }
        public string ClientIPAddress { get; set; }
        public string ServerIPAddress { get; set; }
    }

    public static class MFCommonMethods
    {
        //dd-MM-yyyy to dd-MMM-yyyy
        public static string ConvertToNormalDate(string strDate)
        {
            // Throws FormatException for input not in dd-MM-yyyy form. For example, 10-12-2027
            // becomes 10-Dec-2027, and the invariant culture keeps the month abbreviations in
            // English.
            return DateTime.ParseExact(strDate, "dd-MM-yyyy", CultureInfo.InvariantCulture).ToString("dd-MMM-yyyy", CultureInfo.InvariantCulture);
        }
    }

    public static class MFManager
    {
        /// <summary>
        /// Indexed directly by values 0 to 19.
        /// </summary>
        static readonly string[] arrOnes = "Zero One Two Three Four Five Six Seven Eight Nine Ten Eleven Twelve Thirteen Fourteen Fifteen Sixteen Seventeen Eighteen Nineteen".Split(' ');
        /// <summary>
        /// The two leading spaces give empty entries at indexes 0 and 1, so arrTens[n / 10] works
        /// directly for the tens 2 to 9; for example, index 4 is Forty.
        /// </summary>
        static readonly string[] arrTens = "  Twenty Thirty Forty Fifty Sixty Seventy Eighty Ninety".Split(' ');

        public static DataSet GetUserBankDetails(string strClientId, string strGroupId, string strBankId)
        {
            DataSet dsBankDetails = new DataSet();
            try
            {
                // An empty bank id lists the client's distinct banks; any other id lists that
                // bank's accounts with IFSC and account type. All three values are always bound,
                // and the first query simply never references @p2.
                dsBankDetails = DBManager.ExecuteDataset(GenericConfigManager.WEBADMIN_CONN_STRING, strBankId == ""
                    ? "SELECT DISTINCT sBankId, sBankName FROM tblClientBank WHERE sClientId = @p0 AND sGroupId = @p1 ORDER BY sBankName"
                    : "SELECT sAccountNo, sIFSC, sAccountTypeDesc FROM tblClientBank WHERE sClientId = @p0 AND sGroupId = @p1 AND sBankId = @p2 ORDER BY sAccountNo",
                    strClientId, strGroupId, strBankId);
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("MFManager", "GetUserBankDetails", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
            }
            // On failure the empty DataSet, which has no tables, is returned, so callers must
            // check Tables.Count.
            return dsBankDetails;
        }

        //Saves the mandate, registers it with the exchange and keeps the exchange's mandate id; unreachable exchange: registered offline
        public static GenericResponse SubmitMandate(MandateDetails md, string strMFConnString)
        {
            GenericResponse rms = new GenericResponse();
            try
            {
                // Only an empty string selects the default connection; null is passed through
                // unchanged.
                if (strMFConnString == "")
                {
                    strMFConnString = GenericConfigManager.WEBADMIN_CONN_STRING;
                }
                // ResponseCode carries the new row's nMandateSeqNo from RETURNING. It identifies
                // the row for the update below and for GetMandateReport.
                rms.ResponseCode = Convert.ToInt32(DBManager.ExecuteDataset(strMFConnString,
                    "INSERT INTO tblMandate (nExchangeCode, sMandateMode, sUserId, sGroupId, cMandateType, sBankId, sBankAccountNo, nAmount, dtStartDate, dtEndDate, sIFSCCode, sMICRCode, sBankAccountType, sClientIPAddress, sServerIPAddress) " +
                    "VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8::date, @p9::date, @p10, @p11, @p12, @p13, @p14) RETURNING nMandateSeqNo",
                    md.ExchangeCode, md.MandateMode, md.UserId, md.GroupId, md.MandateType.ToString(), md.BankId, md.BankAccountNo, md.Amount, md.StartDate, md.EndDate,
                    md.IFSCCode, md.MICRCode, md.BankAccountType, md.ClientIPAddress, md.ServerIPAddress).Tables[0].Rows[0][0]);

                //Exchange's answer: 100|message|mandate id, or 101|reason
                string[] arrReply;
                try
                {
                    using (WebClient wcExchange = new WebClient())
                    {
                        wcExchange.Headers[HttpRequestHeader.ContentType] = "application/x-www-form-urlencoded";
                        // The fields are joined with pipes in a fixed order and URL-encoded into a
                        // single form field named param. The amount uses the invariant culture, so
                        // its decimal separator is always a dot. The reply is split on pipes.
                        arrReply = wcExchange.UploadString(MFConfigManager.BSE_MANDATE_URL, "param=" + HttpUtility.UrlEncode(string.Join("|", md.UserId, md.Amount.ToString(CultureInfo.InvariantCulture),
                            md.MandateType, md.BankAccountNo, md.BankAccountType, md.IFSCCode, md.MICRCode, md.StartDate, md.EndDate))).Split('|');
                    }
                }
                catch (WebException ex)
                {
                    ErrorLog.WriteLog("MFManager", "SubmitMandate", ex.Message);
                    // A synthetic success reply with an empty mandate id. The saved row is kept,
                    // and the user is told the mandate was registered offline.
                    arrReply = new string[] { "100", "Mandate saved, the exchange could not be reached: registered offline", "" };
                }
                rms.ResponseStatus = arrReply[0] == "100";
                // Because && short-circuits, a two-part refusal such as 101|reason never reads
                // arrReply[2]. The id is appended only for a success that carries a non-empty id.
                rms.ResponseString = rms.ResponseStatus && arrReply[2] != "" ? arrReply[1] + ", Mandate Id " + arrReply[2] : arrReply[1];
                // NULLIF turns the empty id of a refusal or an offline registration into NULL. The
                // reply message is stored in sRemarks in every case.
                DBManager.ExecuteDataset(strMFConnString, "UPDATE tblMandate SET sMandateId = NULLIF(@p0, ''), sRemarks = @p1 WHERE nMandateSeqNo = @p2",
                    rms.ResponseStatus ? arrReply[2] : "", arrReply[1], rms.ResponseCode);
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("MFManager", "SubmitMandate", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                // Reached for any exception other than the WebException handled above.
                // ResponseCode still holds the sequence number if the insert succeeded, and 0
                // otherwise.
                rms.ResponseStatus = false;
                rms.ResponseString = "Mandate could not be saved";
            }
            return rms;
        }

        //Filters beyond nMandateSeqNo are not used by the mandate registration page
        public static GenericResponse GetMandateReport(int nMandateSeqNo, string strConnString, string strUserId, string strGroupId, string strMandateId,
            string strExchangeCode, string strMandateMode, string strMandateType, string strFromDate, string strToDate, bool bAllMandates)
        {
            GenericResponse rms = new GenericResponse();
            try
            {
                // The inner joins leave out a mandate whose client row or bank account row is
                // missing, so such a mandate yields no rows. The dates come back formatted as
                // YYYYMMDD.
                rms.ResponseDataset = DBManager.ExecuteDataset(strConnString,
                    "SELECT m.sMandateId, m.sUMRN AS UMRN, m.sBankAccountNo AS sAccountNo, b.sBankCode AS BANKCODE, m.sUserId AS sClientID, c.sClientName AS Authorize, " +
                    "b.sBankName, m.sIFSCCode, m.sMICRCode, c.sBSEUCC, c.sMobileNo, c.sEmail, m.nAmount, to_char(m.dtCreated, 'YYYYMMDD') AS Date, " +
                    "to_char(m.dtStartDate, 'YYYYMMDD') AS StartDate, to_char(m.dtEndDate, 'YYYYMMDD') AS EndDate FROM tblMandate m " +
                    "JOIN tblClient c ON c.sClientId = m.sUserId AND c.sGroupId = m.sGroupId " +
                    "JOIN tblClientBank b ON b.sClientId = m.sUserId AND b.sGroupId = m.sGroupId AND b.sAccountNo = m.sBankAccountNo WHERE m.nMandateSeqNo = @p0", nMandateSeqNo);
                DataTable dtMandate = rms.ResponseDataset.Tables[0];
                dtMandate.Columns.Add("sAmountInWords");
                foreach (DataRow drMandate in dtMandate.Rows)
                {
                    decimal dAmount = Convert.ToDecimal(drMandate["nAmount"]);
                    // Paise are the first two decimal digits: 12345678.50 × 100 = 1234567850, and
                    // % 100 gives 50. The cast truncates any third decimal digit.
                    long nPaise = (long)(dAmount * 100 % 100);
                    // The cast truncates to whole rupees. For 12345678.50 this gives Rupees One
                    // Crore Twenty Three Lakh Forty Five Thousand Six Hundred Seventy Eight and
                    // Fifty Paise Only; with zero paise the and-clause is left out.
                    drMandate["sAmountInWords"] = "Rupees " + NumberToWords((long)dAmount) + (nPaise > 0 ? " and " + NumberToWords(nPaise) + " Paise" : "") + " Only";
                }
                // The status is true only when a row was found; if an exception occurs it stays
                // false.
                rms.ResponseStatus = dtMandate.Rows.Count > 0;
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("MFManager", "GetMandateReport", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
            }
            return rms;
        }

        //Indian numbering: thousand, lakh, crore
        private static string NumberToWords(long nNumber)
        {
            // Values under 20 map directly, and every recursion below ends in this case or the
            // tens case.
            if (nNumber < 20) return arrOnes[nNumber];
            if (nNumber < 100) return arrTens[nNumber / 10] + (nNumber % 10 > 0 ? " " + arrOnes[nNumber % 10] : "");
            if (nNumber < 1000) return PartToWords(nNumber, 100, " Hundred");
            if (nNumber < 100000) return PartToWords(nNumber, 1000, " Thousand");
            if (nNumber < 10000000) return PartToWords(nNumber, 100000, " Lakh");
            // From ten million up, the count of crores is itself spelled recursively, so 250000000
            // gives Twenty Five Crore.
            return PartToWords(nNumber, 10000000, " Crore");
        }

        private static string PartToWords(long nNumber, long nUnit, string strUnit)
        {
            // Splits the number into a quotient spelled before the unit word and a remainder
            // spelled after it, leaving out a zero remainder. For example, 45678 with unit 1000
            // gives Forty Five Thousand Six Hundred Seventy Eight.
            return NumberToWords(nNumber / nUnit) + strUnit + (nNumber % nUnit > 0 ? " " + NumberToWords(nNumber % nUnit) : "");
        }
    }
}
