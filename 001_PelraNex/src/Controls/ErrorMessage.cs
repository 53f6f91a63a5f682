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
            MessageInfo message = Messages.GetLastMessage;
            
            //head
            TableRow headRow = new TableRow();
            TableCell headCell = new TableCell();
            headCell.ApplyStyle(this.HeaderStyle);
            headCell.Text = message.Title;
            headRow.Cells.Add(headCell);
            this.Controls.Add(headRow);

            //body
            headRow = new TableRow();
            headCell = new TableCell();
            headCell.ApplyStyle(this.BodyStyle);
            headCell.Text = message.Body;
            headRow.Cells.Add(headCell);
            this.Controls.Add(headRow);
            
            base.CreateChildControls();
        }
    }
}
