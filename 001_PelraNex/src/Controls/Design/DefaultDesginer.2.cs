using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.ComponentModel;

namespace PelraNex.Controls.Design
{
    public class DefaultDesginer :
        System.Web.UI.Design.ControlDesigner
    {
        public override string GetDesignTimeHtml()
        {
            Control ctrl = (Control)Component;
            // For PelraNex.Controls.DataColumnList with ID List1, this shows
            // [DataColumnList"List1"].
            return "[" + ctrl.GetType().FullName.Replace(ctrl.GetType().Namespace + ".", "") + "\"" + ctrl.ID + "\"]";
        }
    }
}
