<%@ Page Language="C#" %>
<%@ Register TagPrefix="dt" Namespace="DorreTor.Components.Controls.Views" Assembly="DorreTor.Components" %>
<dt:DeletePost runat="server" />
