/*
 * Holds an editable text and link pair that the navigation collection editor builds for each entry
 * and reads back after editing.
 */
using System.Web.UI;
using System.ComponentModel;
using System.ComponentModel.Design;

namespace PelraNex.Controls.Design {
	public class LinkItem {
		private string _Text;
		private string _Link;

        public LinkItem() {
			_Text = string.Empty;
			_Link = string.Empty;
		}
		/// <summary>
		/// Shows the type name while Text is empty, otherwise "A:B" for Text A and Link B.
		/// </summary>
		public override string ToString() {
			if(Text == string.Empty)
				return GetType().Name;
			else
				return Text + ":" + Link;
		}
		/// <summary>
		/// A null argument throws here.
		/// </summary>
		public LinkItem(string text,string link) {
			_Text = (string) text.Clone();
			_Link = (string) link.Clone();
		}

		[Category("Appearance")]
		[Browsable(true)]
		public string Text {
			get { return _Text; }
			set { _Text = value; }
		}
		[Category("Appearance")]
		[Browsable(true)]
		public string Link {
			get { return _Link; }
			set { _Link = value;}
		}
	}
}
