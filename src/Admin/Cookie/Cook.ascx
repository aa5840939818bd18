<%@ Control Language="C#" Inherits="admin_Cookie_Cook" %>
