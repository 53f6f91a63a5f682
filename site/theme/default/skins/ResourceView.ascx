<%@ Control Language="C#" %>
<%@ Register TagPrefix="pn" Namespace="PelraNex.Controls" Assembly="PelraNex" %>
<pn:PostText ID="postText" runat="server" />
