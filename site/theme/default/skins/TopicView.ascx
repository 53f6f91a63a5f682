<%@ Control Language="C#" %>
<%@ Register TagPrefix="pn" Namespace="PelraNex.Controls" Assembly="PelraNex" %>
<%@ Register TagPrefix="dc" Namespace="DorreTor.Components.Controls" Assembly="DorreTor.Components" %>
<dc:MapPath ID="mapPath" runat="server" TopNode="1" />
<pn:Menubar ID="bar" runat="server"><Items><pn:MenubarItem Text="发表新帖" /></Items></pn:Menubar>
<asp:GridView ID="TopicGrid" runat="server" AutoGenerateColumns="false" />
<pn:Pagination ID="Pagination" runat="server" />
