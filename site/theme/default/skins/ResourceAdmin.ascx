<%@ Control Language="C#" %>
<%@ Register TagPrefix="ftb" Namespace="FreeTextBoxControls" Assembly="FreeTextBox" %>
<asp:Literal ID="Info" runat="server" />
<p>标题 <asp:TextBox ID="txtTitle" runat="server" /></p>
<p>编码 <asp:TextBox ID="txtCode" runat="server" /></p>
<p><asp:Label ID="lbOrder" runat="server" Text="排序" /> <asp:TextBox ID="txtOrder" runat="server" /></p>
<p><asp:CheckBox ID="ckShow" runat="server" Text="显示" /></p>
<ftb:FreeTextBox ID="DataText" runat="server" />
<asp:Button ID="btOk" runat="server" Text="保存" />
