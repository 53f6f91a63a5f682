/*
 * Profile view that shows and saves one user's details. Without a userid query value it edits the
 * current user. With one, the caller must pass the ManageUser role check, and that user is loaded.
 * AttachChildControls finds the controls and fills them from user fields and from the custom
 * values packed into the "Propertys" entry. btOK_Click saves through Users.UpdateUser, using the
 * user field set during AttachChildControls, so controls must be attached before the click is
 * handled.
 */
using System;
using PelraNex;

using System.Web.UI.WebControls;
using System.Web.UI;
using DorreTor.Components.Controls.Views;

namespace DorreTor.Components.Controls.Views
{
	/// <summary>
	/// Profile 的摘要说明。
	/// </summary>
    public class Profile : PelraNex.Controls.Template.BaseTemplateControl
    {
        private TextBox txtEmail;
        private TextBox txtNick;
        private TextBox txtName;
        private TextBox txtAge;
        private TextBox txtZone;
        private TextBox txtWork;
        private TextBox txtLabel;
        private TextBox txtQQ;
        private TextBox txtMsn;
        private TextBox txtEmail2;
        private TextBox txtPicUrl;
        private HyperLink PasswordLink;
        private Label lUser;
        private Literal LiteralInfo;
        private RadioButtonList listSex;
        private CheckBox chkPic;
        private Button btOK;

        PelraNex.ContextData context;
        PelraNex.Security.User user;
        private CustomValidator CusValiNick;

        protected override void AttachChildControls()
        {
            context = PelraNex.ContextData.Current;
            // -1 is the fallback when no usable userid is present, and it selects the signed-in
            // user.
            int userid = context.GetIntFromQueryString("userid", -1);
            if (userid == -1)
                user = context.User;
            else
            {
                bool inRole = AdminSettings.InAdminRoles("ManageUser");
                if (!inRole)
                {
                    ForumPermission.RedirectOrExcpetion();
                }

                user = PelraNex.Security.Users.GetUser(userid);
            }

            txtEmail = (TextBox)FindControl("txtEmail");
            txtNick = (TextBox)FindControl("txtNick");
            txtName = (TextBox)FindControl("txtName");
            txtAge = (TextBox)FindControl("txtAge");
            txtZone = (TextBox)FindControl("txtZone");
            txtWork = (TextBox)FindControl("txtWork");
            txtLabel = (TextBox)FindControl("txtLabel");
            txtQQ = (TextBox)FindControl("txtQQ");
            txtMsn = (TextBox)FindControl("txtMsn");
            txtEmail2 = (TextBox)FindControl("txtEmail2");
            txtPicUrl = (TextBox)FindControl("txtPicUrl");
            PasswordLink = (HyperLink)FindControl("PasswordLink");
            // The password link carries the edited user's id, so an admin editing another user
            // reaches that user's password page.
            PasswordLink.NavigateUrl = PelraNex.Globals.UrlBase + "/admin/security/password.aspx?userid=" + user.UserId.ToString();
            LiteralInfo = (Literal)FindControl("LiteralInfo");
            listSex = (RadioButtonList)FindControl("listSex");
            chkPic = (CheckBox)FindControl("chkPic");
            lUser = (Label)FindControl("lUser");
            btOK = (Button)FindControl("btOK");
            btOK.Click += new EventHandler(btOK_Click);
            CusValiNick = (CustomValidator)FindControl("CusValiNick");
            CusValiNick.ServerValidate += new ServerValidateEventHandler(CusValiNick_ServerValidate);

            lUser.Text = user.UserName;
            // The nickname is shown but locked, and the save handler never writes it back.
            txtNick.Enabled = false;
            // Custom profile fields are stored together as one string under "Propertys", and
            // CustomPropertys splits it into named values such as "name" and "qq".
            string propertysStr = user.Propertys["Propertys"];
            PelraNex.CustomPropertys pro = new PelraNex.CustomPropertys(propertysStr);

            // Dates use the general "G" format. Topic and post totals come straight from the
            // user's property bag.
            LiteralInfo.Text = "<font face='宋体'><P>注册时间:" + user.CreationDate.ToString("G") + "</P><P>最后登录:" + user.LastLoginDate.ToString("G") + "</P><P>发表主帖:" + user.Propertys["TotalTopics"] + "</P><P>发帖总数:" + user.Propertys["TotalPosts"] + "</P></FONT>";
            txtEmail.Text = user.Email;
            txtNick.Text = user.NickName;
            txtName.Text = pro["name"];
            txtAge.Text = pro["age"];
            txtZone.Text = pro["zone"];
            txtWork.Text = pro["work"];
            txtLabel.Text = pro["label"];
            txtQQ.Text = pro["qq"];
            txtMsn.Text = pro["msn"];
            txtEmail2.Text = pro["email"];
            txtPicUrl.Text = pro["picurl"];
            chkPic.Checked = (pro["ispic"] == "1");
            int sex = 0;
            // A missing or non-numeric "sex" value leaves 0, which selects the first list item.
            try
            {
                sex = int.Parse(user.Propertys["sex"]);
            }
            catch { }
            // The stored number is used as an item index: "2" selects the third option, and a
            // value beyond the list throws.
            listSex.Items[sex].Selected = true;

            Context.Items.Add("pagetitle", "会员信息");
        }

        private void btOK_Click(object sender, EventArgs e)
        {
            // Starts from a new CustomPropertys rather than the loaded one, so only the keys set
            // below are written back.
            PelraNex.CustomPropertys pro = new PelraNex.CustomPropertys();
            user.Email = txtEmail.Text;
            pro["name"] = txtName.Text;
            pro["age"] = txtAge.Text;
            pro["zone"] = txtZone.Text;
            pro["work"] = txtWork.Text;
            pro["label"] = txtLabel.Text;
            pro["qq"] = txtQQ.Text;
            pro["msn"] = txtMsn.Text;
            pro["email"] = txtEmail2.Text;
            pro["picurl"] = txtPicUrl.Text;
            pro["ispic"] = chkPic.Checked ? "1" : "0";
            int sex = 0;
            // Takes the first selected among the first three items; with none selected, 0 is
            // stored. The list must hold at least three items.
            for (int i = 0 ; i < 3 ; i++ )
            {
                if (listSex.Items[i].Selected)
                {
                    sex = i;
                    break;
                }
            }
            user.Propertys["sex"] = sex.ToString();
            // ValueString packs the fields back into the single "Propertys" entry that
            // AttachChildControls parses.
            user.Propertys["Propertys"] = pro.ValueString;

            PelraNex.Security.Users.UpdateUser(user);
        }


        private void CusValiNick_ServerValidate(object source, ServerValidateEventArgs args)
        {
            CusValiNick.IsValid = true;

        }
    }
}
