<%@ Page Language="C#" Inherits="Admin_FrameLeft" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title></title>
<style>.MenuSub a { display: block; }</style>
<script type="text/javascript">
var fun = {
    MenuShowHide: function (id) {
        var e = document.getElementById(id);
        e.style.display = (e.style.display == "none") ? "" : "none";
    }
};
</script>
</head>
<body>
<asp:Literal ID="lblMenu" runat="server" />
</body>
</html>
