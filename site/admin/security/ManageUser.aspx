<%@ Page Language="C#" %>
<%@ Register TagPrefix="dc" Namespace="DorreTor.Components.Controls" Assembly="DorreTor.Components" %>
<script runat="server">
	// No view lists the users: this page lists them for the roles of the "ManageUser" tool, each
	// linked to its roles (UserRolesAdmin.aspx), profile and password pages.
	void Page_Load(object sender, EventArgs e)
	{
		if (!DorreTor.Components.AdminSettings.InAdminRoles("ManageUser"))
			DorreTor.Components.ForumPermission.RedirectOrExcpetion();
		int count;
		UserList.DataSource = PelraNex.Security.Users.GetAllUsers(out count);
		UserList.DataBind();
		Context.Items.Add("pagetitle", "会员管理");
	}
</script>
<html>
<head><dc:PageHead runat="server" /></head>
<body>
<form id="form1" runat="server">
<dc:TopBar runat="server" />
<asp:Repeater ID="UserList" runat="server">
<ItemTemplate><p><%# HttpUtility.HtmlEncode(Eval("UserName").ToString()) %> (<%# HttpUtility.HtmlEncode(Eval("NickName").ToString()) %>)
<a href="UserRolesAdmin.aspx?userid=<%# Eval("UserId") %>">角色</a>
<a href="../../user/EditProfile.aspx?userid=<%# Eval("UserId") %>">资料</a>
<a href="password.aspx?userid=<%# Eval("UserId") %>">密码</a></p></ItemTemplate>
</asp:Repeater>
</form>
</body>
</html>
