<%@ Page Language="C#" %>
<%@ Register TagPrefix="dc" Namespace="DorreTor.Components.Controls" Assembly="DorreTor.Components" %>
<%@ Register TagPrefix="dt" Namespace="DorreTor.Components.Controls.Views" Assembly="DorreTor.Components" %>
<html>
<head><dc:PageHead runat="server" /></head>
<body>
<dt:SearchHeader runat="server" FileUrl="skins/SearchHeader.ascx" />
<form id="form1" runat="server">
<dc:TopBar runat="server" />
<dt:LinkImage runat="server" ImageUrl="~/theme/default/images/logo.gif" NavigateUrl="forum" />
<dt:Header runat="server" FileUrl="skins/Header.ascx" />
<dt:Login runat="server" SkinFileUrl="skins/LoginData.ascx" IsLoginSink="skins/LoginNavigation.ascx" />
<dt:HotPosts runat="server" />
<dt:HotPostsTab runat="server" Forumtype="News" />
<dt:IndexList runat="server" />
<dt:TopicList runat="server" ForumId="1" AllowPaging="false" />
<dt:LinkList runat="server" />
<dt:Footer runat="server" ResourceCode="S-Footer" />
</form>
</body>
</html>
