/*
 * Exposes PelraNex.Controls.HtmlStyle under the MasterPages namespace and adds no members.
 */
namespace PelraNex.Controls.MasterPages
{
    public class HtmlStyle : PelraNex.Controls.HtmlStyle
    {
    }
}
