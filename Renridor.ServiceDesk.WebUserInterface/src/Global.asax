<%@ Application Language="C#" Inherits="Renridor.ServiceDesk.WebUserInterface.Global" %>
