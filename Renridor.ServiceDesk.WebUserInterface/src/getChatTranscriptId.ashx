<%@ WebHandler Language="C#" Class="Renridor.ServiceDesk.WebUserInterface.WebChat.GetChatTranscriptId" %>
