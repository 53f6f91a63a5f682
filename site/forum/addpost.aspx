<%@ Page Language="C#" ValidateRequest="false" %>
<%@ Register TagPrefix="dc" Namespace="DorreTor.Components.Controls" Assembly="DorreTor.Components" %>
<%@ Register TagPrefix="dt" Namespace="DorreTor.Components.Controls.Views" Assembly="DorreTor.Components" %>
<html>
<head><dc:PageHead runat="server" /></head>
<body>
<form id="form1" runat="server">
<dc:TopBar runat="server" />
<dc:MapPath ID="mapPath" runat="server" TopNode="1" />
<dt:PostEditer runat="server" SkinFileUrl="skins/PostData.ascx" />
</form>
</body>
</html>
