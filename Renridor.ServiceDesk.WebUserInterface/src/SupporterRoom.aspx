<%@ Page Language="C#" Inherits="WebChat.SupporterRoom" %>
<%@ Register TagPrefix="chat" Namespace="WebChat.Infrastructure" Assembly="Renridor.ServiceDesk.WebUserInterface" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><title>Supporter room</title></head>
<chat:Body id="supporterRoomWidget" runat="server">
    <form id="mainForm" runat="server">
    </form>
</chat:Body>
</html>
