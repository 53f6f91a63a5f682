/*
 * Placeholder whose children come from ContentTemplate. They are rebuilt on each template
 * assignment and created on demand when Controls is read or the control renders.
 */
namespace PelraNex.Controls
{
	using System.Web;
	using System.Web.UI;
    using System.Web.UI.WebControls;
	using System.ComponentModel;


    [ParseChildren(true,"ContentTemplate"),PersistChildren(false)]
	public class TemplateControl : PlaceHolder
	{
		private ITemplate _contentTemplate;



		[PersistenceMode(PersistenceMode.InnerProperty), Browsable(false)]
		public ITemplate ContentTemplate
		{
			get { return _contentTemplate; }
			set
			{
				_contentTemplate = value;
				// Marks the children stale, so the call below clears them and instantiates the new
				// template at once.
				ChildControlsCreated = false;
				EnsureChildControls();
			}
		}


        [EditorBrowsable(EditorBrowsableState.Never)]
        public override ControlCollection Controls
		{
			get
			{
				// Reading Controls builds the children first, so callers see the template's
				// controls rather than an unbuilt list.
				EnsureChildControls();
				return base.Controls;
			}
		}

		protected override void CreateChildControls()
		{
			Controls.Clear();

			if(_contentTemplate != null)
			{
				  _contentTemplate.InstantiateIn(this);
			}

		}


		/// <summary>
		/// Only the children are written, with no wrapper tag of its own.
		/// </summary>
		protected override void Render(HtmlTextWriter writer)
		{
			EnsureChildControls();
			RenderChildren(writer);
		}

	}

}
