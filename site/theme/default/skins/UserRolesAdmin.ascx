<%@ Control Language="C#" %>
<p>可选角色 <asp:ListBox ID="RoleList" runat="server" />
<asp:Button ID="CmdAdd" runat="server" Text="加入 &gt;&gt;" /> <asp:Button ID="CmdRem" runat="server" Text="&lt;&lt; 移出" />
已有角色 <asp:ListBox ID="InUserList" runat="server" /></p>
<asp:Button ID="CmdUpdate" runat="server" Text="保存" />
