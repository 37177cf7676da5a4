<%@ WebService Language="C#" Class="Renridor.ServiceDesk.WebUserInterface.rss" %>
