<%@ Page Language="C#" Inherits="WebChat.ChatRoom" %>
<%@ Register TagPrefix="chat" Namespace="WebChat.Infrastructure" Assembly="Renridor.ServiceDesk.WebUserInterface" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Chat</title></head>
<chat:Body id="chatRoomWidget" runat="server">
    <form id="mainForm" runat="server">
        <asp:HyperLink id="_helpdeskHyperlink" runat="server" />
        <asp:HyperLink id="_renridorHyperlink" runat="server" />
    </form>
</chat:Body>
</html>
