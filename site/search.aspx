<%@ Page Language="C#" %>
<%@ Register TagPrefix="dc" Namespace="DorreTor.Components.Controls" Assembly="DorreTor.Components" %>
<%@ Register TagPrefix="dt" Namespace="DorreTor.Components.Controls.Views" Assembly="DorreTor.Components" %>
<html>
<head><dc:PageHead runat="server" /></head>
<body>
<dt:SearchHeader runat="server" FileUrl="skins/SearchHeader.ascx" />
<form id="form1" runat="server">
<dc:TopBar runat="server" />
<dt:SearchView runat="server" FileUrl="skins/SearchView.ascx" />
</form>
</body>
</html>
