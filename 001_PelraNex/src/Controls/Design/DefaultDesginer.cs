/*
 * Design-time renderer that shows a control as bracketed text instead of its real output.
 */
using System;
using System.Web.UI.Design;
using System.ComponentModel;

namespace PelraNex.Controls.Design
{
    public class DefaultDesginer : ControlDesigner
    {
        public override string GetDesignTimeHtml()
        {
 
            System.Web.UI.Control control = (System.Web.UI.Control)Component;

            // For example, a MetaDataList with ID list1 shows as [MetaDataList"list1"], with the
            // namespace removed and no space before the quoted ID.
            return "[" + control.GetType().FullName.Replace(control.GetType().Namespace + ".", "") + "\"" + control.ID + "\"]";
        }
    }
}
