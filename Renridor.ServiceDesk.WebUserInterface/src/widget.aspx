<%@ Page Language="C#" %>
<%@ Register TagPrefix="widgets" Namespace="Renridor.ServiceDesk.WebUserInterface.Widgets.PlaceHolder" Assembly="Renridor.ServiceDesk.WebUserInterface" %>
<!DOCTYPE html>
<html>
<head><title>Widget</title></head>
<body>
    <widgets:WidgetPlaceholder id="widgetPlaceholder" WidgetId="1" runat="server" />
</body>
</html>
