<%@ Control Language="C#" %>
<p>编号 <asp:Label ID="IdLabel" runat="server" /></p>
<p>名称 <asp:TextBox ID="TextName" runat="server" /></p>
<p>描述 <asp:TextBox ID="TextDescription" runat="server" /></p>
<asp:Button ID="CommandUpdate" runat="server" Text="更新" /> <asp:Button ID="CommandDelete" runat="server" Text="删除" />
