<%@ Control Language="C#" %>
<%@ Register TagPrefix="dt" Namespace="DorreTor.Components.Controls.Views" Assembly="DorreTor.Components" %>
<dt:ListMenu ID="menu" runat="server" />
