/*
 * Renders the text of the stored resource named by ResourceCode, which is kept in view state. With
 * no code set, it renders nothing, not even its child content.
 */
using System.Web.UI.WebControls;
using PelraNex.Configuration;
using PelraNex.Data;
using System.Web.UI;

namespace DorreTor.Components.Controls.Views
{
	public class Footer : WebControl
	{
        public string ResourceCode
        {
            get 
            {
                object obj = ViewState["ResourceCode"];
                return obj == null ? string.Empty : (string)obj;
            }
            set { ViewState["ResourceCode"] = value; }
        }
        protected override void RenderContents(HtmlTextWriter writer)
        {
            // An unset code reads as empty, so no lookup is made.
            if (ResourceCode == string.Empty) return;
            Resource resource = Resources.GetResource(ResourceCode);
            writer.Write(resource.Text);
            base.RenderContents(writer);
        }
    }
}
