namespace WebChat
{
    public partial class SupporterRoom
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;

        protected global::WebChat.Infrastructure.Body supporterRoomWidget;

        protected global::System.Web.UI.HtmlControls.HtmlForm mainForm;
    }
}
