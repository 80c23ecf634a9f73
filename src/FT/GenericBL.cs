/*
 * Shared plumbing for the business classes: settings read from appSettings, a result holder, one
 * query helper over Npgsql, message lookup, file logging and gzip text decoding.
 * DBManager.ExecuteDataset is the single path to the database. MsgManager calls it and reports
 * failures through ErrorLog, which writes either the full exception text or the message alone,
 * depending on the EXCEPTION_STACKTRACE_STATUS setting. Settings are read from configuration on
 * every access and are not cached.
 */
using System;
using System.Configuration;
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Web.Hosting;
using Npgsql;

namespace FT.GenericBL
{
    public static class GenericConfigManager
    {
        public static string WEBADMIN_CONN_STRING { get { return ConfigurationManager.AppSettings["WEBADMIN_CONN_STRING"]; } }
        /// <summary>
        /// Only the exact value Y turns this on; a missing key or any other text gives false.
        /// </summary>
        public static bool EXCEPTION_STACKTRACE_STATUS { get { return ConfigurationManager.AppSettings["EXCEPTION_STACKTRACE_STATUS"] == "Y"; } }
        /// <summary>
        /// Reads the signed-in user from the session, so it is only meaningful inside a request
        /// after sign-in.
        /// </summary>
        public static bool IsAdminUser { get { return SessionManager.GetLoggedinUser.IsAdmin; } }
    }

    public class GenericResponse
    {
        public bool ResponseStatus { get; set; }
        public int ResponseCode { get; set; }
        public string ResponseString { get; set; }
        public DataSet ResponseDataset { get; set; }
    }

    public static class DBManager
    {
        //Runs strSql with arrParams as @p0, @p1, ... and returns what it selects
        public static DataSet ExecuteDataset(string strConnString, string strSql, params object[] arrParams)
        {
            DataSet dsResult = new DataSet();
            using (NpgsqlConnection conn = new NpgsqlConnection(strConnString))
            using (NpgsqlCommand cmd = new NpgsqlCommand(strSql, conn))
            {
                for (int i = 0; i < arrParams.Length; i++)
                {
                    // Parameter names follow position, so the SQL must use @p0 for the first
                    // argument, @p1 for the second and so on. A null argument is sent as
                    // DBNull.Value, that is, SQL NULL.
                    cmd.Parameters.AddWithValue("p" + i, arrParams[i] ?? DBNull.Value);
                }
                // Fill opens and closes the connection itself. A statement that returns rows, such
                // as INSERT ... RETURNING, yields a table, while a plain UPDATE leaves the set
                // with no tables.
                new NpgsqlDataAdapter(cmd).Fill(dsResult);
            }
            return dsResult;
        }
    }

    public static class MsgManager
    {
        public static string GetMsgCodeValue(string strMsgCode)
        {
            try
            {
                DataSet dsMsg = DBManager.ExecuteDataset(GenericConfigManager.WEBADMIN_CONN_STRING, "SELECT sMsgValue FROM tblMessage WHERE sMsgCode = @p0", strMsgCode);
                // With no matching row, or on any failure below, the code itself is returned, so
                // callers always get text they can display.
                return dsMsg.Tables[0].Rows.Count > 0 ? dsMsg.Tables[0].Rows[0][0].ToString() : strMsgCode;
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("MsgManager", "GetMsgCodeValue", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                return strMsgCode;
            }
        }
    }

    public static class ErrorLog
    {
        public static void WriteLog(string strPage, string strMethod, string strMessage)
        {
            string strLogFile = HostingEnvironment.MapPath(ConfigurationManager.AppSettings["ERROR_LOG_FILE"]);
            Directory.CreateDirectory(Path.GetDirectoryName(strLogFile));
            // Each entry is one line: a dd-MM-yyyy HH:mm:ss local timestamp, then page, method and
            // message.
            File.AppendAllText(strLogFile, DateTime.Now.ToString("dd-MM-yyyy HH:mm:ss") + " " + strPage + " " + strMethod + ": " + strMessage + Environment.NewLine);
        }

        public static void WriteLog(string strPage, string strMethod, bool bStackTrace, Exception ex)
        {
            // ex.ToString() includes the exception type and stack trace, while ex.Message is the
            // text alone.
            WriteLog(strPage, strMethod, bStackTrace ? ex.ToString() : ex.Message);
        }
    }

    public static class GenericMethods
    {
        //The mobile number and e-mail are stored gzip-compressed
        public static string UnCompress(byte[] arrCompressed)
        {
            // The input must be a complete gzip stream, and the decompressed bytes are decoded as
            // UTF-8.
            using (GZipStream gzStream = new GZipStream(new MemoryStream(arrCompressed), CompressionMode.Decompress))
            using (StreamReader reader = new StreamReader(gzStream, Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
