/*
 * Serves embeddable JavaScript for help desk widgets, choosing the widget by the number at the
 * start of the last URL segment. Each script first makes sure the host page has a container div
 * for that widget number, writing one with document.write if it is missing. It then fills the
 * container with an iframe that points at this instance's FullUrl plus the widget's page.
 */
using System;
using System.Web;
using System.Web.Services;
using System.Web.Services.Protocols;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.WebUserInterface.Instancing;

namespace Renridor.ServiceDesk.WebUserInterface.Widgets.PlaceHolder
{
    [WebService(Namespace = "http://www.vendor.example/widgets/")]
    [WebServiceBinding (ConformsTo=WsiProfiles.BasicProfile1_1)]
    public class WidgetPlaceholderHandler : IHttpHandler
    {
        public bool IsReusable
        {
            get { return false; }
        }

        public void ProcessRequest(HttpContext context)
        {            
            // For a request ending in "/2.js", the last segment is "2.js", the part before the
            // first dot is "2", and widget 2 is chosen. A segment that does not start with a
            // number makes long.Parse throw.
            string widgetId = context.Request.Url.Segments[context.Request.Url.Segments.Length - 1];
            long widget = long.Parse(widgetId.Split('.')[0]);

            InstanceIdentificationProvider instanceProvider = IoC.Container.Resolve<InstanceIdentificationProvider>();
            
            // The content type is set before the switch, so an unknown widget number still gets a
            // JavaScript response, only with an empty body.
            context.Response.ContentType = "text/javascript";

            switch (widget)
            {
                // Widget 1 embeds widgets/submitincident.aspx. The doubled quotes in the verbatim
                // string are written out as single double-quote characters in the script.
                case 1:
                {
                    #region WIDGET 1: Submit Incident
                    context.Response.Write(@"
                        function RenridorPlaceHolderStart1()
                        {
	                        if(!document.getElementById('RenridorPlaceHolderContainer1'))
	                            document.write('<div id=""RenridorPlaceHolderContainer1"" class=""""></div>');
                        	
	                        var html = '<iframe style=""border-style: none; border-color: -moz-use-text-color; border-width: 0px 0px 0px; margin-top: 0px; width: 100%; height: 460px; font-family: Tahoma; font-size: 8pt;"" src=""" + instanceProvider.FullUrl + @"widgets/submitincident.aspx"" frameborder=""0"" scrolling=""no""></iframe>';
	                        document.getElementById('RenridorPlaceHolderContainer1').innerHTML = html;
                        }

                        RenridorPlaceHolderStart1();");
                    #endregion
                } break;
                // Widget 2 embeds chatroom.aspx with its own container id and function name, so
                // both widgets can appear on the same page.
                case 2:
                {
                    #region WIDGET 2: Chat Room
                    context.Response.Write(@"
                        function RenridorPlaceHolderStart2()
                        {
	                        if(!document.getElementById('RenridorPlaceHolderContainer2'))
	                            document.write('<div id=""RenridorPlaceHolderContainer2"" class=""""></div>');
                        	
	                        var html = '<iframe style=""border-style: none; border-color: -moz-use-text-color; border-width: 0px 0px 0px; margin-top: 0px; width: 100%; height: 460px; font-family: Tahoma; font-size: 8pt;"" src=""" + instanceProvider.FullUrl + @"chatroom.aspx"" frameborder=""0"" scrolling=""no""></iframe>';
	                        document.getElementById('RenridorPlaceHolderContainer2').innerHTML = html;
                        }

                        RenridorPlaceHolderStart2();");
                    #endregion
                } break;
            }
        }
    }
}
