<%@ Page Language="C#" Inherits="Admin_Default" %>
<%@ Register TagPrefix="uc" TagName="Cook" Src="Cookie/Cook.ascx" %>
<uc:Cook ID="AdminYz" runat="server" />
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>后台管理</title></head>
<frameset rows="60,*,30">
    <frame src="FrameTop.aspx" name="top" scrolling="no" />
    <frameset cols="200,*">
        <frame src="FrameLeft.aspx" name="left" />
        <frame src="FrameMain.aspx" name="MainMenu" />
    </frameset>
    <frame src="FrameBottom.aspx" name="bottom" scrolling="no" />
</frameset>
</html>
