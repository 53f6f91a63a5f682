<%@ Control Language="C#" %>
<%@ Register TagPrefix="pn" Namespace="PelraNex.Controls" Assembly="PelraNex" %>
<%@ Register TagPrefix="dt" Namespace="DorreTor.Components.Controls.Views" Assembly="DorreTor.Components" %>
<pn:PostText ID="postText" runat="server" />
<asp:Literal ID="comment" runat="server" />
<dt:PostData ID="RPost" runat="server" FileUrl="skins/PostData.ascx" />
