namespace PelraNex.Controls
{
	using System;
	using System.Web.UI;

	/// <summary>
	/// Represents the main view of the TabControl, that contains <see cref="TabPage">TabPages</see>.
	/// </summary>
	internal class TabControlCollection : ControlCollection
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="TabControlCollection"/> class.
		/// </summary>
		/// <param name="owner">The owner.</param>
		public TabControlCollection(Control owner) : base(owner)
		{
		}

		/// <summary>
		/// Adds the specified child.
		/// </summary>
		/// <param name="child">The child.</param>
		public override void Add(Control child)
		{
			// Literal children, such as whitespace between page tags, are dropped without being
			// added. Any other type that is not a TabPage throws.
			if (child is TabPage)
			{
				base.Add(child);
			}
			else if (!(child is LiteralControl))
			{
				throw new InvalidOperationException(string.Format("TabControl can only contain controls of type TabPage. You tried to add a control of type '{0}'", child.GetType().FullName));
			}

		}

		/// <summary>
		/// Adds the specified child at the specified index.
		/// </summary>
		/// <param name="index">The index.</param>
		/// <param name="child">The child.</param>
		public override void AddAt(int index, Control child)
		{
			// Same rule as Add. The index is applied only when a TabPage is inserted.
			if (child is TabPage)
			{
				base.AddAt(index, child);
			}
			else if (!(child is LiteralControl))
			{
				throw new InvalidOperationException(string.Format("TabControl can only contain controls of type TabPage. You tried to add a control of type '{0}'", child.GetType().FullName));
			}
		}
	}
}
