<%@ Control Language="C#" %>
<%@ Register TagPrefix="pn" Namespace="PelraNex.Controls" Assembly="PelraNex" %>
<asp:Literal ID="Info" runat="server" />
<asp:Button ID="btAdd" runat="server" Text="添加" />
<asp:Repeater ID="RepeaterList" runat="server">
<ItemTemplate>
<p><asp:Literal ID="LiteralTitle" runat="server" /> <asp:HyperLink ID="EditLink" runat="server" Text="编辑" /> <asp:LinkButton ID="DelLink" runat="server" Text="删除" /></p>
<div><asp:Literal ID="LiteralText" runat="server" /></div>
</ItemTemplate>
</asp:Repeater>
<pn:Pagination ID="pager" runat="server" />
