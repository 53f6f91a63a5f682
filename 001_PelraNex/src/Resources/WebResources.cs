using System.Web.UI;

// Client files the controls hand out through WebResource.axd (HtmlHeader, CompareControl, HelpIcon).
[assembly: WebResource("PelraNex.Resources.common.js", "text/javascript")]
[assembly: WebResource("PelraNex.Resources.compare.js", "text/javascript")]
[assembly: WebResource("PelraNex.Resources.wz_tooltip.js", "text/javascript")]
[assembly: WebResource("PelraNex.Resources.help_out.gif", "image/gif")]
[assembly: WebResource("PelraNex.Resources.help_hover.gif", "image/gif")]
