<%@ Control Language="C#" %>
<p>帐号 <asp:TextBox ID="UserName" runat="server" /> <asp:CustomValidator ID="usernameValidator" runat="server" Display="Dynamic" /></p>
<p>昵称 <asp:TextBox ID="NickName" runat="server" /> <asp:CustomValidator ID="nickNameValidator" runat="server" Display="Dynamic" /></p>
<p>密码 <asp:TextBox ID="Password" runat="server" TextMode="Password" /> <asp:CustomValidator ID="passwordValidator" runat="server" Display="Dynamic" /></p>
<p>Email <asp:TextBox ID="Email" runat="server" /></p>
<asp:CustomValidator ID="CreateValidator" runat="server" Display="Dynamic" />
<asp:Button runat="server" Text="注册" />
