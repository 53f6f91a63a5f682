<%@ Control Language="C#" %>
<asp:Repeater ID="RolesRepeater" runat="server">
<HeaderTemplate>
<p>角色名 <asp:TextBox ID="RoleName" runat="server" /> <asp:Button ID="Create" runat="server" Text="创建角色" /></p>
</HeaderTemplate>
<ItemTemplate>
<p><asp:HyperLink ID="RoleAdminLink" runat="server" /> <asp:Literal ID="Description" runat="server" /> <asp:HyperLink ID="MemberLink" runat="server" /></p>
</ItemTemplate>
</asp:Repeater>
