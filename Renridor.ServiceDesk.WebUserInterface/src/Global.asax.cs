/*
 * Hooks into the ASP.NET application lifecycle. On startup it configures logging and starts a
 * scheduler trigger on a background thread, and on shutdown it stops that trigger. For each
 * request whose URL matches the .aspx/.ascx pattern, BeginRequest starts a unit of work and
 * EndRequest finishes it; any exception there is logged and thrown again. Unhandled errors are
 * logged and, except for "does not exist." messages, replaced by a self-contained HTML page. That
 * page calls a client-side script to show a generic message along with the request URL.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Security;
using System.Web.SessionState;
using System.ComponentModel;
using System.Threading;
using Renridor.ServiceDesk.Infrastructure.Core;
using Renridor.ServiceDesk.Infrastructure.DataAccess;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.WebUserInterface;
using Renridor.ServiceDesk.WebUserInterface.Infrastructure;
using Renridor.ServiceDesk.WebUserInterface.Instancing;

namespace Renridor.ServiceDesk.WebUserInterface
{
	public class Global : System.Web.HttpApplication
	{
        
        /// <summary>
        /// Component container required by the designer pattern; InitializeComponent creates it
        /// when the constructor runs.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        
        public Global()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Holds the thread that runs the scheduler trigger's Start.
        /// </summary>
        private Thread _schedulerThread;

        /// <summary>
        /// True when the request URL ends in .aspx or .ascx, or has .aspx followed by a query
        /// string. For example, "/app/list.aspx?id=3" gives true and "/app/site.css" gives false.
        /// BeginRequest and EndRequest both use this same test, so a unit of work is finished only
        /// on requests where one was started.
        /// </summary>
        public bool IsDynamicRequest
        {
            get
            {
                string path = HttpContext.Current.Request.Url.ToString();
                Regex staticFilesRegex = new Regex("\\w\\.aspx$|\\w\\.ascx$|\\w\\.aspx\\?");
                if (staticFilesRegex.IsMatch(path))
                    return true;
                return false;
            }
        }

        public override void Init()
        {
            base.Init();
        }

		protected void Application_Start(object sender, EventArgs e)
		{
            // The trigger is resolved and started on its own thread, so Application_Start does not
            // wait for Start to return.
            _schedulerThread = new Thread(delegate()
            {
                var trigger = IoC.Container.Resolve<TaskSchedulerTrigger>();
                trigger.Start();
            });
            _schedulerThread.Start();

            Logger.ConfigureFromAppConfigFile();
		}

		protected void Session_Start(object sender, EventArgs e)
		{
		}

		protected void Application_BeginRequest(object sender, EventArgs e)
		{
            try
            {
                if (IsDynamicRequest)
                {
                    IUnitOfWork uow = IoC.Container.Resolve<IUnitOfWork>();
                    uow.Start();
                }
            }
            catch (Exception ex)
            {
                Logger.Error(this, ex, "Global_Application_BeginRequest");
                throw ex;
            }

		}

		protected void Application_EndRequest(object sender, EventArgs e)
		{
            try
            {
                if (IsDynamicRequest)
                {
                    IUnitOfWork uow = IoC.Container.Resolve<IUnitOfWork>();
                    // Finish is skipped if the container returns null.
                    if (uow != null)
                    {
                        uow.Finish(); 
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error(this, ex, "Global_Application_EndRequest");
                throw ex;
            }
		}
		

		protected void Application_AuthenticateRequest(object sender, EventArgs e)
		{

		}

		protected void Application_Error(object sender, EventArgs e)
		{
			HttpContext ctx = HttpContext.Current;
			Exception exception = ctx.Server.GetLastError();

            Logger.Error(this, exception, "Global_Application_Error");
            
            // Errors whose message ends with "does not exist." are logged and then returned from
            // early. The error is not cleared and no custom page is written, so ASP.NET handles it
            // in its normal way.
            if (exception.Message.EndsWith("does not exist."))
            {
                return;
            }
            

            // This takes the first path segment of the raw URL, so that asset links on the error
            // page resolve under the application's virtual directory. For "/app/page.aspx", both
            // indexes are 0 and 4, giving "/app". That value is used only if the application URL
            // from UrlHelper contains it; otherwise it stays empty and the links start at the site
            // root.
            int slashIndex = HttpContext.Current.Request.RawUrl.IndexOf('/');
            int slashIndex2 = HttpContext.Current.Request.RawUrl.IndexOf('/', slashIndex + 1);

            string appFull = UrlHelper.GetUrl(string.Empty);

            string currentDomain = string.Empty;
            if (slashIndex2 > slashIndex && appFull.Contains(HttpContext.Current.Request.RawUrl.Substring(slashIndex, slashIndex2)))
            {
                currentDomain = HttpContext.Current.Request.RawUrl.Substring(slashIndex, slashIndex2);
                slashIndex2 = HttpContext.Current.Request.RawUrl.IndexOf('/', slashIndex2 + 1);
            }
            

            // This is a String.Format template. Doubled braces in the script produce literal
            // braces, and {0}-{3} become the four arguments passed to addToMessageBoxOnErrorPage.
            // Each argument sits inside a double-quoted JavaScript string, which is why values
            // must go through EncodeForScriptString.
            var ERROR = "<!DOCTYPE HTML PUBLIC \"-//W3C//DTD HTML 4.01//EN\" \"http://www.w3.org/TR/html4/strict.dtd\">\n" +
                    "<html xmlns=\"http://www.w3.org/1999/xhtml\">\n" +
                    "<head>\n" +
                    "<title>Error has occured</title>\n" +
                    "<link rel=\"stylesheet\" type=\"text/css\" href=\"" + currentDomain + "/styles/polarcss_1_0/default.css\" media=\"all\" />\n" +
                    "</head>\n" +
                    "<body class=\"yui-skin-sam\">\n" +
                    "<div id=\"messagebox\" />\n" +
                    "</div>\n" +
                    "<div class=\"footer\">Copyright © <a href=\"http://www.vendor.example\">Renridor</a></div><div id=\"ft\"></div>\n" +
                    "<script type=\"text/javascript\" src=\"" + currentDomain + "/Javascripts/yui_2_7_0b/build/yahoo/yahoo.js\"></script>\n" +
                    "<script type=\"text/javascript\" src=\"" + currentDomain + "/Javascripts/yui_2_7_0b/build/dom/dom.js\"></script>\n" +
                    "<script type=\"text/javascript\" src=\"" + currentDomain + "/Javascripts/jquery_1_3_2/jquery.js\"></script>\n" +
                    "<script type=\"text/javascript\" src=\"" + currentDomain + "/Javascripts/polarjs_1_1/renridor.js\"></script>\n" +
                    "<script type=\"text/javascript\">\n" +
                    "$(document).ready(function(){{\n" +
                    "RENRIDOR.View.addToMessageBoxOnErrorPage(\"{0}\",\n"+
                    "\t \"{1}\",\n" +
                    "\t \"{2}\",\n" +
                    "\t \"{3}\");\n" +
                    "}});\n" +
                    "</script>\n" +
                    "</body>\n" +
                    "</html>";


            var ErrorMessage = EncodeForScriptString(exception.Message);
            var StackTrace = EncodeForScriptString(exception.StackTrace);
            while (exception.InnerException != null)
            {
                StackTrace += "\\n\\n";
                StackTrace += EncodeForScriptString("Inner exception (" + exception.InnerException.GetType() + "): " + exception.InnerException.Message);
                StackTrace += "\\n\\n";
                StackTrace += EncodeForScriptString("Source: " + exception.InnerException.Source);
                StackTrace += "\\n\\n";
                StackTrace += EncodeForScriptString("Stack trace for inner exception: " + exception.InnerException.StackTrace);
                exception = exception.InnerException;
            }

            // The message is fixed text, the two middle arguments are empty, and the last one is
            // the escaped request URL.
            string ERROR_FINAL = String.Format(ERROR,"Unexpected error has occurred during this request. Please contact administrator.",
                        string.Empty,
                        string.Empty,
                        EncodeForScriptString(ctx.Request.Url.ToString()));

            ctx.Response.Write(ERROR_FINAL);
            
            // Clearing the error stops ASP.NET from rendering its own error page after the custom
            // one has been written.
            ctx.Server.ClearError();
		}

        private static string EncodeForScriptString(string value)
        {
            if (value == null)
                return string.Empty;
            var sb = new StringBuilder();
            foreach (char c in value.Replace("\r\n", "\n"))
            {
                switch (c)
                {
                    case '\\': sb.Append("\\\\"); break;
                    case '\'': sb.Append("\\'"); break;
                    case '"': sb.Append("\\\""); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '<': case '>': case '&': case '\u2028': case '\u2029':
                        sb.AppendFormat("\\u{0:x4}", (int)c); break;
                    default:
                        if (c < ' ')
                            sb.AppendFormat("\\u{0:x4}", (int)c);
                        else
                            sb.Append(c);
                        break;
                }
            }
            return sb.ToString();
        }

		protected void Session_End(object sender, EventArgs e)
		{
		}

		protected void Application_End(object sender, EventArgs e)
		{
            TaskSchedulerTrigger trigger = IoC.Container.Resolve<TaskSchedulerTrigger>();
            trigger.Stop();
		}

		#region Web Form Designer generated code
		/// <summary>
		/// Only creates the component container; no other components are added.
		/// </summary>
		private void InitializeComponent()
		{
            components = new System.ComponentModel.Container();
        }
		#endregion
	}
}
