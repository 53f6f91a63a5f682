<%@ Control Language="C#" %>
<%@ Register TagPrefix="pn" Namespace="PelraNex.Controls" Assembly="PelraNex" %>
<asp:Literal ID="Userhi" runat="server" />
<pn:Menubar ID="Leftbar" runat="server" />
<pn:Menubar ID="Rightbar" runat="server" />
