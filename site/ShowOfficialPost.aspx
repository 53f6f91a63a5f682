<%@ Page Language="C#" ValidateRequest="false" %>
<%@ Register TagPrefix="pn" Namespace="PelraNex.Controls" Assembly="PelraNex" %>
<%@ Register TagPrefix="dc" Namespace="DorreTor.Components.Controls" Assembly="DorreTor.Components" %>
<%@ Register TagPrefix="dt" Namespace="DorreTor.Components.Controls.Views" Assembly="DorreTor.Components" %>
<html>
<head><dc:PageHead runat="server" /></head>
<body>
<form id="form1" runat="server">
<dc:TopBar runat="server" />
<pn:ContentContainer ID="Container" runat="server">
<pn:Content ID="MapPathRegion" runat="server"><dc:MapPath ID="mapPath" runat="server" /></pn:Content>
</pn:ContentContainer>
<dt:OfficialPostView runat="server" FileUrl="skins/OfficialPostView.ascx" />
</form>
</body>
</html>
