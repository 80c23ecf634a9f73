using System;
using System.Configuration;
using System.Threading;
using System.Web;
using System.Web.UI;

namespace FT
{
    /// <summary>
    /// Every page derived from this sends a request with no logged-in user in session to the
    /// configured LOGIN_URL, before the page builds its controls.
    /// </summary>
    public class BasePage : Page
    {
        protected override void OnPreInit(EventArgs e)
        {
            if (SessionManager.GetLoggedinUser == null)
            {
                // Redirect with a plain URL ends the response, so an anonymous request never gets
                // to base.OnPreInit.
                Response.Redirect(ConfigurationManager.AppSettings["LOGIN_URL"]);
            }
            base.OnPreInit(e);
        }

        //Under Mono a Response.End after a sent file (the mandate PDF) leaves its abort pending on the thread past Page's ResetAbort,
        //to break a later request served by it: raise and reset it here, so the thread goes back clean
        public override void ProcessRequest(HttpContext context)
        {
            base.ProcessRequest(context);
            try { Thread.CurrentThread.Abort(); } catch (ThreadAbortException) { Thread.ResetAbort(); }
        }

        public static void ShowCustomizedErrorMessage(string strMessage, Page page, Type type)
        {
            // JavaScriptStringEncode escapes quotes and backslashes, so the message cannot end the
            // alert's string literal early. The fixed key means only the first such alert per page
            // type is registered in a request.
            page.ClientScript.RegisterStartupScript(type, "CustomizedErrorMessage", "alert('" + HttpUtility.JavaScriptStringEncode(strMessage) + "');", true);
        }
    }

    public class LoggedinUser
    {
        public string UserId { get; set; }
        public string GroupId { get; set; }
        public bool IsAdmin { get; set; }
    }

    public static class SessionManager
    {
        public static LoggedinUser GetLoggedinUser
        {
            // The "as" cast gives null both when nothing is stored and when the session holds some
            // other type.
            get { return HttpContext.Current.Session["LoggedinUser"] as LoggedinUser; }
            set { HttpContext.Current.Session["LoggedinUser"] = value; }
        }
    }

    public static class Utility
    {
        public static string GetClientIpAddress(Page page)
        {
            return page.Request.UserHostAddress;
        }

        public static string GetWebServerIPAddress()
        {
            return HttpContext.Current.Request.ServerVariables["LOCAL_ADDR"];
        }
    }
}
