/*
 * Template that, when instantiated, creates one web control of a given type with a fixed ID and
 * copies values from its naming container into that control's HTML attributes at data-binding
 * time. Each AttributeFormat names a container property (or a key for the container's Item
 * indexer), the attribute key and an optional format string. After the attributes are set, the
 * template's own DataBinding event is raised with the same sender.
 */
namespace PelraNex.Controls
{
	using System;
	using System.Web.UI;
	using System.Web.UI.WebControls;

	/// <summary>
    /// 控件间数据绑定助手
	/// </summary>
	public class SimpleTemplate : ITemplate
	{
		/// <summary>
		/// Backing delegate for the DataBinding event, invoked by OnDataBinding.
		/// </summary>
		private EventHandler h;
		public event EventHandler DataBinding
		{
			add
			{
				h += value; 
			}
			remove
			{
				h -= value; 
			}
		}
		private Type controltype;
		private string controlId;
        private AttributeFormatCollection _Items;

        public SimpleTemplate(Type control, string id)
		{                                	
            controltype = control;
            controlId = id;
			_Items = new AttributeFormatCollection();
		}

        /// <summary>
        /// 绑定属性
        /// </summary>
		public AttributeFormatCollection AttributeFormats
		{
			get {return _Items;}
		}

		/// <summary>
		/// Raises the DataBinding event.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		protected virtual void OnDataBinding(object sender, EventArgs e)
		{
			if(h != null)
				h(sender,e);
		}

		/// <summary>
		/// Controls the data binding.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		protected virtual void control_DataBinding(object sender, EventArgs e)
		{
			WebControl control = (WebControl)sender;            
			Type containerType = control.NamingContainer.GetType();
			foreach(AttributeFormat ti in _Items)
			{
				// A property with the expression's name is read directly; otherwise the expression
				// is passed as the argument of the container's Item indexer.
				System.Reflection.PropertyInfo pi = containerType.GetProperty(ti.Expression);
                object newval = null;
				if( pi == null)
				{
					pi = containerType.GetProperty("Item");
                    newval = pi.GetValue(control.NamingContainer, new object[] { ti.Expression });
				}
				else
				{
					newval = pi.GetValue(control.NamingContainer, null);
				}

				// Without a format string the value's ToString is used, with null becoming an
				// empty string; with FormatString "{0}.aspx" and a value of 5 the attribute
				// becomes 5.aspx.
				if(ti.FormatString == null || ti.FormatString == String.Empty)
				{
					control.Attributes.Add(ti.Key, newval == null ? "" : newval.ToString());
				}
				else
				{
                    control.Attributes.Add(ti.Key, string.Format(ti.FormatString, newval));
				}
            }

            this.OnDataBinding(sender, e);
        }

        /// <summary>
        /// 赋值词法模版
        /// </summary>
        /// <param name="container"></param>
        public void InstantiateIn(Control container)
        {
            // The control is created through its type's assembly by full name and must be a
            // WebControl; every created control gets the binding handler.
            Control child = (WebControl)controltype.Assembly.CreateInstance(controltype.FullName);
            child.DataBinding += new EventHandler(this.control_DataBinding);
            child.ID = controlId;
            container.Controls.Add(child);
        }
	}
}
