<%@ Control Language="C#" %>
<p>网站名称 <asp:TextBox ID="txtName" runat="server" /> <asp:Button ID="btSetname" runat="server" Text="设置" /></p>
<p>主题 <asp:DropDownList ID="themeList" runat="server" /> <asp:Button ID="btOk" runat="server" Text="设置" /></p>
