<%@ Page Language="C#" %>
<%@ Register TagPrefix="dc" Namespace="DorreTor.Components.Controls" Assembly="DorreTor.Components" %>
<%@ Import Namespace="DorreTor.Components" %>
<%@ Import Namespace="PelraNex.Security" %>
<script runat="server">
	// No view sets a board's permissions: this page shows each role's permissions on the board,
	// one PertmissionSet per bit (its ID names the bit), and saves them through Permissions.
	int forumId;

	void Page_Load(object sender, EventArgs e)
	{
		if (!AdminSettings.InAdminRoles("ManageForums"))
			ForumPermission.RedirectOrExcpetion();
		forumId = PelraNex.ContextData.Current.GetIntFromQueryString("forumid", -1);
		Forum forum = Forums.GetForum(forumId);
		ForumName.Text = HttpUtility.HtmlEncode(forum.Name);
		Context.Items.Add("pagetitle", forum.Name);
		if (!IsPostBack)
		{
			RoleList.DataSource = PelraNex.Security.Roles.GetRoles();
			RoleList.DataBind();
		}
	}

	void RoleList_ItemDataBound(object sender, RepeaterItemEventArgs e)
	{
		if (e.Item.DataItem == null)
			return;
		ForumPermission fp = Permissions.GetPermission(forumId, (int)DataBinder.Eval(e.Item.DataItem, "roleid"));
		foreach (Control c in e.Item.Controls)
		{
			PertmissionSet ps = c as PertmissionSet;
			if (ps == null)
				continue;
			PermissionAccess bit = (PermissionAccess)Enum.Parse(typeof(PermissionAccess), ps.ID);
			if (fp != null && (fp.AllowMask & bit) == bit)
				ps.AccessControlEntry = DorreTor.Components.AccessControlEntry.Allow;
			else if (fp != null && (fp.DenyMask & bit) == bit)
				ps.AccessControlEntry = DorreTor.Components.AccessControlEntry.Deny;
			else
				ps.AccessControlEntry = DorreTor.Components.AccessControlEntry.NotSet;
		}
	}

	void Save_Click(object sender, EventArgs e)
	{
		foreach (RepeaterItem item in RoleList.Items)
		{
			ForumPermission fp = new ForumPermission();
			fp.ForumId = forumId;
			fp.RoleId = int.Parse(((HiddenField)item.FindControl("RoleId")).Value);
			fp.DenyMask = 0;
			foreach (Control c in item.Controls)
			{
				PertmissionSet ps = c as PertmissionSet;
				if (ps != null)
					fp.SetBit((PermissionAccess)Enum.Parse(typeof(PermissionAccess), ps.ID), (PelraNex.Security.AccessControlEntry)(int)ps.AccessControlEntry);
			}
			if (Permissions.GetPermission(forumId, fp.RoleId) == null)
				Permissions.AddPermission(fp);
			else
				Permissions.UpdatePermission(fp);
		}
	}
</script>
<html>
<head><dc:PageHead runat="server" /></head>
<body>
<form id="form1" runat="server">
<dc:TopBar runat="server" />
<p><asp:Literal ID="ForumName" runat="server" /></p>
<asp:Repeater ID="RoleList" runat="server" OnItemDataBound="RoleList_ItemDataBound">
<HeaderTemplate><table><tr><th></th><th>View</th><th>Read</th><th>Post</th><th>Reply</th><th>Edit</th><th>Delete</th><th>Administer</th></tr></HeaderTemplate>
<ItemTemplate><tr><td><asp:HiddenField ID="RoleId" runat="server" Value='<%# Eval("roleid") %>' /><%# HttpUtility.HtmlEncode(Eval("rolename").ToString()) %></td>
<td><dc:PertmissionSet ID="View" runat="server" /></td><td><dc:PertmissionSet ID="Read" runat="server" /></td>
<td><dc:PertmissionSet ID="Post" runat="server" /></td><td><dc:PertmissionSet ID="Reply" runat="server" /></td>
<td><dc:PertmissionSet ID="Edit" runat="server" /></td><td><dc:PertmissionSet ID="Delete" runat="server" /></td>
<td><dc:PertmissionSet ID="Administer" runat="server" /></td></tr></ItemTemplate>
<FooterTemplate></table></FooterTemplate>
</asp:Repeater>
<asp:Button runat="server" Text="保存" OnClick="Save_Click" />
</form>
</body>
</html>
