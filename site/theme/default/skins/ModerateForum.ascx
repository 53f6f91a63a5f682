<%@ Control Language="C#" %>
<asp:Literal ID="Foruminfo" runat="server" />
<asp:DataGrid ID="ModerateData" runat="server" AutoGenerateColumns="false" />
