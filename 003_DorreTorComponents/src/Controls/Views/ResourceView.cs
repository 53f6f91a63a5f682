/*
 * Shows one resource. The "id" query value, or -1 when absent, is passed to Resources.GetResource.
 * The resource's title and text are then copied into the template's "postText" control.
 */
using PelraNex;
using PelraNex.Controls;
using PelraNex.Controls.Template;
using BaseTemplateControl = PelraNex.Controls.Template.BaseTemplateControl;

namespace DorreTor.Components.Controls.Views
{
	/// <summary>
	///  资讯模版
	/// </summary>
	public class ResourceView : BaseTemplateControl 
	{
		PostText postText;
		Resource res;

		protected override void  AttachChildControls()
		{
			int rid = PelraNex.ContextData.Current.GetIntFromQueryString("id", -1);
			res = Resources.GetResource(rid);
			
			postText = this.FindControl("postText") as PostText;
			postText.Title = res.Title;
			postText.Text = res.Text;

		}
	}
}
