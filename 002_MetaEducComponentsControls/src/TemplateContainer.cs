/*
 * Container whose constructor applies a default skin: header background and bullet images, a
 * one-pixel solid powder-blue border, and tight cell spacing.
 */
using PelraNex.Controls;
using System.Drawing;
using System.Web.UI.WebControls;

namespace Meta.Educ.Components.Controls
{
    /// <summary>
    /// 控件容器模版
    /// </summary>
    public class TemplateContainer : CommonContainer
    {
        public TemplateContainer()
        {
            this._HeaderStyle.BackImageUrl = "../skins/default/images/main_bta.jpg";
            this._HeaderStyle.ImageUrl = "../skins/default/images/mail_dot1.gif";
            this.BorderStyle = BorderStyle.Solid;
            this.BorderWidth = Unit.Pixel(1);
            this.BorderColor = Color.PowderBlue;
            // Zero padding with one-pixel spacing keeps cells tight.
            this.Cellpadding = 0;
            this.Cellspacing = 1;
        }
    }
}
