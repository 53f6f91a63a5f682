<%@ Control Language="C#" %>
<%@ Register TagPrefix="dc" Namespace="DorreTor.Components.Controls" Assembly="DorreTor.Components" %>
<dc:MapPath ID="mappath" runat="server" TopNode="1" />
<asp:PlaceHolder ID="groupDiv" runat="server"><asp:GridView ID="GroupGrid" runat="server" AutoGenerateColumns="false" /></asp:PlaceHolder>
<asp:GridView ID="ForumGrid" runat="server" AutoGenerateColumns="false" />
