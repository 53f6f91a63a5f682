<%@ Control Language="C#" %>
<p><asp:Literal ID="user" runat="server" /></p>
<p><asp:Literal ID="pic" runat="server" /></p>
<p>注册时间 <asp:Literal ID="logdate" runat="server" /></p>
<p>最后登录 <asp:Literal ID="lastlog" runat="server" /></p>
<p><asp:Literal ID="posttotal" runat="server" /></p>
<p>地区 <asp:Literal ID="zone" runat="server" /></p>
<p>职业 <asp:Literal ID="work" runat="server" /></p>
<p>QQ <asp:Literal ID="QQ" runat="server" /></p>
<p>MSN <asp:Literal ID="MSN" runat="server" /></p>
<p>Email <asp:Literal ID="Email" runat="server" /></p>
<p>签名 <asp:Literal ID="label" runat="server" /></p>
