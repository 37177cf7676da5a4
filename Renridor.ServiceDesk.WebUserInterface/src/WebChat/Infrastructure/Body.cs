/*
 * Renders the page's body element with CSS classes chosen by browser, and wraps all child content
 * in a div with id omniDiv.
 */
using System;
using System.Web.UI;
using System.Web.UI.HtmlControls;

namespace WebChat.Infrastructure
{
    public class Body : HtmlContainerControl
    {
        protected override void OnInit(EventArgs e)
        {
            // View state is off, so the class is worked out from the browser on each request
            // instead of being restored.
            EnableViewState = false;
            Attributes["class"] = GetClassBasedOnUserAgent();
        }

        public override string TagName
        {
            get { return "body"; }
        }

        protected override void RenderChildren(HtmlTextWriter writer)
        {
            writer.Write("<div id='omniDiv'>");
            base.RenderChildren(writer);
            writer.Write("</div>");
        }

        private string GetClassBasedOnUserAgent()
        {
            var bodyClass = "";

            // For example, IE 6 gives "internet-explorer-only internet-explorer-6-only", IE 8
            // gives only "internet-explorer-only", and other browsers get
            // "non-internet-explorer-only"; Trim drops the leading space.
            if (Context.Request.Browser.Browser == "IE")
            {
                bodyClass += " internet-explorer-only";

                if (Context.Request.Browser.MajorVersion <= 6)
                {
                    bodyClass += " internet-explorer-6-only";
                }
                else if (Context.Request.Browser.MajorVersion == 7)
                {
                    bodyClass += " internet-explorer-7-only";
                }
            }
            else
            {
                bodyClass += " non-internet-explorer-only";
            }
            return bodyClass.Trim();
        }
    }
}
