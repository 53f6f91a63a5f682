<%@ Page Language="C#" %>
<%@ Register TagPrefix="dc" Namespace="DorreTor.Components.Controls" Assembly="DorreTor.Components" %>
<%@ Register TagPrefix="dt" Namespace="DorreTor.Components.Controls.Views" Assembly="DorreTor.Components" %>
<html>
<head><dc:PageHead runat="server" /></head>
<body>
<form id="form1" runat="server">
<dc:TopBar runat="server" />
<dt:TopicView runat="server" FileUrl="skins/TopicView.ascx" />
</form>
</body>
</html>
