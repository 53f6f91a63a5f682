<%@ Control Language="C#" %>
<form action="<%= ResolveUrl("~/search.aspx") %>" method="get">
<select name="mode"><option value="0">论坛</option><option value="1">新闻</option></select>
<input type="hidden" name="sty" value="-1" />
<input type="text" name="keywords" />
<input type="submit" value="搜索" />
</form>
