<%@ WebHandler Language="C#" Class="WebChat.PollMessage" %>
