<%@ Control Language="C#" %>
<p><asp:Label ID="UserInfo" runat="server" Text="帐号" /></p>
<p><asp:Label ID="lold" runat="server" Text="旧密码" /> <asp:TextBox ID="txtOld" runat="server" TextMode="Password" /> <asp:CustomValidator ID="Valiold" runat="server" Display="Dynamic" /></p>
<p>新密码 <asp:TextBox ID="txtNew" runat="server" TextMode="Password" /> <asp:CustomValidator ID="Valinewpass" runat="server" Display="Dynamic" /></p>
<p>重复新密码 <asp:TextBox ID="txtRnew" runat="server" TextMode="Password" /></p>
<asp:Button ID="btOk" runat="server" Text="更改" />
