<%@ Page Language="C#" Inherits="Admin_AdminLogin" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>后台管理登录</title></head>
<body>
<form id="logonForm" runat="server">
<asp:ScriptManager ID="ScriptManager1" runat="server" />
<p>用户名：<asp:TextBox ID="txtUserName" runat="server" /></p>
<p>密　码：<asp:TextBox ID="txtPassword" runat="server" TextMode="Password" /></p>
<p>验证码：<input type="text" id="code1" runat="server" /></p>
<asp:UpdatePanel ID="UpdatePanel2" runat="server"><ContentTemplate>
<img id="ImgCode" runat="server" src="../CheckCode.aspx" alt="" />
<asp:Button ID="butCode" runat="server" Text="换一个" OnClick="butCode_Click" />
</ContentTemplate></asp:UpdatePanel>
<p><asp:Button ID="btnLogin" runat="server" Text="登录" OnClick="btnLogin_Click" /></p>
</form>
</body>
</html>
