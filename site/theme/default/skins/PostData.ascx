<%@ Control Language="C#" %>
<%@ Register TagPrefix="pn" Namespace="PelraNex.Controls" Assembly="PelraNex" %>
<p>标题 <asp:TextBox ID="PostSubject" runat="server" /></p>
<p><pn:InnerTextBox ID="PostBody" runat="server" TextMode="MultiLine" Rows="10" /></p>
<p><asp:CheckBox ID="IsLock" runat="server" Text="锁定" /></p>
<asp:Button ID="cmdEidt" runat="server" Text="发表" />
