// Stands in for the third-party rich text editor FreeTextBoxControls.FreeTextBox (assembly FreeTextBox),
// which no package registry serves. Only what ResourceAdmin uses: the HTML it edits, as Text, posted
// back from a plain multi-line text area.
using System.Web.UI.WebControls;

namespace FreeTextBoxControls
{
	public class FreeTextBox : TextBox
	{
		public FreeTextBox()
		{
			TextMode = TextBoxMode.MultiLine;
		}
	}
}
