/*
 * Web control that shows a stored widget's placeholder markup inside a span. When WidgetId is
 * nonzero, CreateChildControls loads the Widget from WidgetRepository and adds a span whose
 * InnerHtml is the widget's PlaceHolderValue. With the default ID of 0 no child is added.
 */
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using HtmlGenericControl=System.Web.UI.HtmlControls.HtmlGenericControl;
using HtmlTextWriterTag=System.Web.UI.HtmlTextWriterTag;
using WebControl=System.Web.UI.WebControls.WebControl;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.HelpDesk;

namespace Renridor.ServiceDesk.WebUserInterface.Widgets.PlaceHolder
{
    public class WidgetPlaceholder : WebControl
    {
        private long _widgetId;
        private string _class;

        public long WidgetId
        {
            get { return _widgetId; }
            set { _widgetId = value; }
        }
        public string Class
        {
            get { return _class; }
            set { _class = value; }
        }
        
        protected override void CreateChildControls()
        {
            // 0 is the default of the long field, so a control whose WidgetId was never set adds
            // no span.
            if (0 != WidgetId)
            {
                HtmlGenericControl span = new HtmlGenericControl("span");
                WidgetRepository widgetRepository = IoC.Container.Resolve<WidgetRepository>();
                Widget widget = widgetRepository.GetByID(WidgetId);
                span.InnerHtml = widget.PlaceHolderValue;
                this.Controls.Add(span);
            }
            base.CreateChildControls();
        }
    }
}
