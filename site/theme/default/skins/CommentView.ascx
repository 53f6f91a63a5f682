<%@ Control Language="C#" %>
<%@ Register TagPrefix="pn" Namespace="PelraNex.Controls" Assembly="PelraNex" %>
<%@ Register TagPrefix="dt" Namespace="DorreTor.Components.Controls.Views" Assembly="DorreTor.Components" %>
<pn:PostText ID="postText" runat="server" />
<pn:TemplateContainer ID="subContainer" runat="server">
<ListItems><pn:SimpleList AllowPaging="true" AutoPaging="true" PageSize="20" MaxLenght="0" /></ListItems>
</pn:TemplateContainer>
<asp:Literal ID="comment" runat="server" />
<dt:PostData ID="RPost" runat="server" FileUrl="skins/PostData.ascx" />
