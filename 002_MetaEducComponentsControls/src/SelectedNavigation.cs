/*
 * Navigation bar whose constructor applies a one-pixel dotted sienna border and a leading caption
 * that labels the current location.
 */
using System.Drawing;
using System.Web.UI.WebControls;
using PelraNex.Controls;

namespace Meta.Educ.Components.Controls
{
    public class SelectedNavigation : NavigationBar
    {
        public SelectedNavigation()
        {
            this.BorderColor=Color.Sienna;
            this.BorderStyle= BorderStyle.Dotted;
            this.BorderWidth= Unit.Pixel(1);
            this.Text = "&nbsp你所在的位置:";
        }
    }
}
