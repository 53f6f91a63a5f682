<%@ Control Language="C#" %>
<asp:Repeater ID="ForumRepeater" runat="server">
<HeaderTemplate>
<p>名称 <asp:TextBox ID="ForumName" runat="server" />
<asp:DropDownList ID="TypeList" runat="server"><asp:ListItem>论坛</asp:ListItem><asp:ListItem>新闻</asp:ListItem><asp:ListItem>自定义</asp:ListItem></asp:DropDownList>
<asp:CheckBox ID="isGroup" runat="server" Text="分组" />
<asp:Button ID="CreateForum" runat="server" Text="创建版块" /></p>
</HeaderTemplate>
<ItemTemplate>
<p><asp:HyperLink ID="ForumAdminLink" runat="server" /> <asp:Literal ID="ForumDescription" runat="server" /> <asp:HyperLink ID="subFormsLink" runat="server" />
<asp:ImageButton ID="MoveUp" runat="server" ImageUrl="../images/up.gif" AlternateText="上移" />
<asp:ImageButton ID="MoveDown" runat="server" ImageUrl="../images/down.gif" AlternateText="下移" /></p>
</ItemTemplate>
</asp:Repeater>
