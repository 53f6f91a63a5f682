using System;
using System.ComponentModel;
using System.Drawing.Design;

namespace PelraNex.Controls
{
	/// <summary>
	/// The images of an ImageRotator, in the order they are shown.
	/// </summary>
	[Editor(typeof(System.ComponentModel.Design.CollectionEditor), typeof(UITypeEditor))]
	public class ImageItemCollection : BaseItemCollection
	{
		public void Add(ImageItem item)
		{
			if (!Contains(item))
				List.Add(item);
		}

		public bool Contains(ImageItem item)
		{
			return List.Contains(item);
		}

		public void Remove(ImageItem item)
		{
			List.Remove(item);
		}

		public new ImageItem this[int index]
		{
			get { return (ImageItem)List[index]; }
		}
	}
}
