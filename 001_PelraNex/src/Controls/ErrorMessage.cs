/*
 * Renders the message returned by Messages.GetLastMessage as a two-row table: a header row holding
 * its title and a body row holding its body, each in a single cell. The cells take HeaderStyle and
 * BodyStyle, which are set as inner properties in markup and copied onto the cells when the child
 * controls are built.
 */
using System.ComponentModel;
using System.Drawing;
using System.Web.UI.WebControls;
using System.Web.UI;

namespace PelraNex.Controls
{
    [ToolboxBitmap(typeof(ErrorMessage), "Resource.MessageBox.bmp")]
    [ToolboxData("<{0}:ErrorMessage runat=server></{0}:ErrorMessage>")]
    public class ErrorMessage : Table
    {
        private TableItemStyle headerStyle;
        private TableItemStyle bodyStyle;

        [Category("Styles"), PersistenceMode(PersistenceMode.InnerProperty)]
        public TableItemStyle HeaderStyle
        {
            get
            {
                // Created on first access, so both markup and CreateChildControls always get a
                // non-null style to fill or apply.
                if (headerStyle == null)
                {
                    headerStyle = new TableItemStyle();
                }
                return headerStyle;
            }
        }

        [Category("Styles"), PersistenceMode(PersistenceMode.InnerProperty)]
        public TableItemStyle BodyStyle
        {
            get
            {
                if (bodyStyle == null)
                {
                    bodyStyle = new TableItemStyle();
                }
                return bodyStyle;
            }
        }

        protected override void CreateChildControls()
        {
            // Title and Body are read without a null check, so a message must be available
            // whenever the child controls are created.
            MessageInfo message = Messages.GetLastMessage;
            
            //head
            TableRow row = new TableRow();
            TableCell cell = new TableCell();
            cell.ApplyStyle(this.HeaderStyle);
            cell.Text = message.Title;
            row.Cells.Add(cell);
            this.Controls.Add(row);

            //body
            row = new TableRow();
            cell = new TableCell();
            cell.ApplyStyle(this.BodyStyle);
            cell.Text = message.Body;
            row.Cells.Add(cell);
            this.Controls.Add(row);
            
            base.CreateChildControls();
        }
    }
}
