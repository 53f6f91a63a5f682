<%@ Control Language="C#" %>
<%@ Register TagPrefix="pn" Namespace="PelraNex.Controls" Assembly="PelraNex" %>
<asp:Literal ID="SearchInfo" runat="server" />
<pn:SearchList ID="searchList" runat="server" />
