<%@ Page Language="C#" Inherits="Admin_FrameMain" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title></title></head>
<body>
<p>欢迎您，<asp:Literal ID="lblUserName" runat="server" /></p>
<p>服务器名：<asp:Label ID="MachineName" runat="server" /></p>
<p>服务器地址：<asp:Label ID="LOCAL_ADDR" runat="server" /></p>
<p>服务器域名：<asp:Label ID="SERVER_NAME" runat="server" /></p>
<p>服务器端口：<asp:Label ID="SERVER_PORT" runat="server" /></p>
<p>站点物理路径：<asp:Label ID="APPL_PHYSICAL_PATH" runat="server" /></p>
<p>浏览器：<asp:Label ID="ServerView" runat="server" /></p>
</body>
</html>
