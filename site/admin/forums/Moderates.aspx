<%@ Page Language="C#" %>
<%@ Register TagPrefix="dc" Namespace="DorreTor.Components.Controls" Assembly="DorreTor.Components" %>
<script runat="server">
	// No view lists the boards with posts awaiting approval: this page lists them, each linked to
	// ModerateForum.aspx, for the roles of the "Moderates" tool.
	void Page_Load(object sender, EventArgs e)
	{
		if (!DorreTor.Components.AdminSettings.InAdminRoles("Moderates"))
			DorreTor.Components.ForumPermission.RedirectOrExcpetion();
		Boards.DataSource = DorreTor.Components.Posts.GetNoApprovedPostsInForum();
		Boards.DataBind();
		Context.Items.Add("pagetitle", "版务管理");
	}
</script>
<html>
<head><dc:PageHead runat="server" /></head>
<body>
<form id="form1" runat="server">
<dc:TopBar runat="server" />
<asp:Repeater ID="Boards" runat="server">
<ItemTemplate><p><a href="ModerateForum.aspx?forumid=<%# Eval("Forum.ForumId") %>"><%# HttpUtility.HtmlEncode(Eval("Forum.Name").ToString()) %></a> (<%# Eval("Count") %>)</p></ItemTemplate>
</asp:Repeater>
</form>
</body>
</html>
