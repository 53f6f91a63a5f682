<%@ Page Language="C#" %>
<%@ Register TagPrefix="pn" Namespace="PelraNex.Controls" Assembly="PelraNex" %>
<script runat="server">
	// The paged list gets 25 rows; ?page=N shows the Nth ten.
	protected void Page_Load(object sender, EventArgs e)
	{
		System.Data.DataTable table = new System.Data.DataTable();
		table.Columns.Add("id", typeof(int));
		table.Columns.Add("title", typeof(string));
		for (int i = 1; i <= 25; i++)
			table.Rows.Add(i, "Item " + i);
		list.DataSource = table;
	}
</script>
<html>
<head><title>PelraNex controls</title></head>
<body>
<form id="form1" runat="server">
	<pn:Menubar ID="menu" runat="server">
		<Items>
			<pn:MenubarItem Text="Home" NavigateUrl="~/default.aspx" />
			<pn:MenubarItem Text="Controls">
				<pn:MenubarItem Text="This page" NavigateUrl="~/controls.aspx" />
				<pn:MenubarItem Text="Page 2" NavigateUrl="~/controls.aspx?page=2" />
			</pn:MenubarItem>
		</Items>
	</pn:Menubar>

	<pn:TabControl ID="tabs" runat="server">
		<TabPages>
			<pn:TabPage Title="First"><ContentTemplate>The first tab.</ContentTemplate></pn:TabPage>
			<pn:TabPage Title="Second"><ContentTemplate>The second tab.</ContentTemplate></pn:TabPage>
		</TabPages>
	</pn:TabControl>

	<pn:SimpleList ID="list" runat="server" AllowPaging="true" AutoPaging="true" PageSize="10"
		Navigates="{1}::controls.aspx?id={0}" />

	<pn:DropDownCalendar ID="date" runat="server" />
	<pn:Helpicon ID="help" runat="server" HelpText="Pick a date" />
</form>
</body>
</html>
