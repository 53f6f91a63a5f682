<%@ Control Language="C#" %>
<p>帐号 <asp:TextBox ID="UserId" runat="server" /></p>
<p>密码 <asp:TextBox ID="Password" runat="server" TextMode="Password" /></p>
<asp:CustomValidator ID="loginValidator" runat="server" Display="Dynamic" />
<asp:Button runat="server" Text="登录" />
