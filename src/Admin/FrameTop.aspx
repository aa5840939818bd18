<%@ Page Language="C#" Inherits="Admin_FrameTop" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title></title></head>
<body>
<form id="form1" runat="server">
<asp:Literal ID="litName" runat="server" />
<asp:Button ID="btnLogout" runat="server" Text="退出" OnClick="btnLogout_Click" />
</form>
</body>
</html>
