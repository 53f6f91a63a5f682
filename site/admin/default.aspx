<%@ Page Language="C#" %>
<%@ Register TagPrefix="dc" Namespace="DorreTor.Components.Controls" Assembly="DorreTor.Components" %>
<%@ Register TagPrefix="dt" Namespace="DorreTor.Components.Controls.Views" Assembly="DorreTor.Components" %>
<html>
<head><dc:PageHead runat="server" /></head>
<body>
<form id="form1" runat="server">
<dc:TopBar runat="server" />
<dt:Admin runat="server" FileUrl="skins/Admin.ascx" />
<p><a href="forums/ManageForums.aspx">版块管理</a> <a href="forums/Moderates.aspx">版务管理</a> <a href="security/ManageRoles.aspx">角色管理</a>
<a href="security/ManageUser.aspx">会员管理</a> <a href="resources/manageresources.aspx">基本资料</a></p>
</form>
</body>
</html>
