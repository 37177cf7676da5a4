<%@ WebHandler Language="C#" Class="WebChat.EnterChatRoom" %>
