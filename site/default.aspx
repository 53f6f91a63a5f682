<%@ Page Language="C#" %>
<html>
<head><title>DorreTor</title></head>
<body>
<form id="form1" runat="server">
</form>
</body>
</html>
