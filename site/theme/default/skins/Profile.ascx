<%@ Control Language="C#" %>
<p>帐号 <asp:Label ID="lUser" runat="server" /></p>
<asp:Literal ID="LiteralInfo" runat="server" />
<p>昵称 <asp:TextBox ID="txtNick" runat="server" /> <asp:CustomValidator ID="CusValiNick" runat="server" Display="Dynamic" /></p>
<p>Email <asp:TextBox ID="txtEmail" runat="server" /></p>
<p>姓名 <asp:TextBox ID="txtName" runat="server" /></p>
<p>性别 <asp:RadioButtonList ID="listSex" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow">
<asp:ListItem>保密</asp:ListItem><asp:ListItem>男</asp:ListItem><asp:ListItem>女</asp:ListItem>
</asp:RadioButtonList></p>
<p>年龄 <asp:TextBox ID="txtAge" runat="server" /></p>
<p>地区 <asp:TextBox ID="txtZone" runat="server" /></p>
<p>职业 <asp:TextBox ID="txtWork" runat="server" /></p>
<p>签名 <asp:TextBox ID="txtLabel" runat="server" /></p>
<p>QQ <asp:TextBox ID="txtQQ" runat="server" /></p>
<p>MSN <asp:TextBox ID="txtMsn" runat="server" /></p>
<p>公开Email <asp:TextBox ID="txtEmail2" runat="server" /></p>
<p>头像 <asp:TextBox ID="txtPicUrl" runat="server" /> <asp:CheckBox ID="chkPic" runat="server" Text="显示" /></p>
<p><asp:HyperLink ID="PasswordLink" runat="server" Text="更改密码" /></p>
<asp:Button ID="btOK" runat="server" Text="保存" />
