/*
 * Exposes PelraNex.Controls.Content under the MasterPages namespace and adds no members.
 */
namespace PelraNex.Controls.MasterPages
{
    public class Content : PelraNex.Controls.Content
    {
    }
}
