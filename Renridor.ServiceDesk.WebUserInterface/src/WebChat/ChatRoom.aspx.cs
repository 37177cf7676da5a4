/*
 * Chat room page whose load handler fills two hyperlinks: both captions are built from
 * LiteralLabel values, and the help desk link points at the current instance's full URL, resolved
 * from the container.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using Renridor.ServiceDesk.WebUserInterface.Instancing;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.Infrastructure.Domain;


namespace WebChat
{
    public class ChatRoom : System.Web.UI.Page
    {
        protected WebChat.Infrastructure.Body chatRoomWidget;
        protected HtmlForm mainForm;
        protected HyperLink _renridorHyperlink;
        protected HyperLink _helpdeskHyperlink;

        protected void Page_Load(object sender, EventArgs e)
        {
            _renridorHyperlink.Text = new LiteralLabel("Kestrelsoft &#169;").ToString();
            _helpdeskHyperlink.Text = new LiteralLabel("Help Desk").ToString();
            InstanceIdentificationProvider instanceIdentivicationProvider = IoC.Container.Resolve<InstanceIdentificationProvider>();
            // The full URL includes the shadow path, so the link leads back to this instance's
            // help desk.
            _helpdeskHyperlink.NavigateUrl = instanceIdentivicationProvider.FullUrl;
        }
    }
}
