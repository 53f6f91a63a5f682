/*
 * Lets a password be changed for the account named by the "userid" query value.
 * AttachChildControls works out whether the viewer owns that account. Anyone else needs the
 * "ManageUser" admin role, and for them the old-password field is hidden. Both validators share
 * one handler. It checks the old password, only for the owner, and the new password's length. The
 * password is written from inside validation, when the new-password validator fires and both
 * validators pass, rather than from the button click.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using PelraNex.Controls.Template;
using PelraNex;
using PelraNex.Security;
using PelraNex.Configuration;
using DorreTor.Components.Providers;

namespace DorreTor.Components.Controls.Views
{
	/// <summary>
	/// Summary description for ChangePassword.
	/// </summary>
	public class ChangePassword : BaseTemplateControl
	{
		private bool IsLoginUser=false;
		private Label UserInfo,lold;
		private TextBox txtOld,txtNew,txtRnew;
		private Button btOk;
		private CustomValidator Valiold,Valinewpass;
        private ContextData context;
		protected override void AttachChildControls()
		{
		    context=ContextData.Current;
			// True only when the query userid equals the current user's id. A missing userid reads
			// as -1, so it is false unless the user's id is -1.
			IsLoginUser=context.User.UserId==context.GetIntFromQueryString("userid",-1);
			if (!IsLoginUser)
			{
				if (!AdminSettings.InAdminRoles("ManageUser"))
				{
					ForumPermission.RedirectOrExcpetion();
				}
			}

			txtOld=(TextBox)this.FindControl("txtOld");
			txtNew=(TextBox)this.FindControl("txtNew");
			txtRnew=(TextBox)this.FindControl("txtRnew");
			UserInfo=(Label)this.FindControl("UserInfo");
			lold=(Label)this.FindControl("lold");
			btOk=(Button)this.FindControl("btOk");
			Valiold=(CustomValidator)this.FindControl("Valiold");
			Valinewpass=(CustomValidator)this.FindControl("Valinewpass");

			Valiold.ServerValidate+=new ServerValidateEventHandler(Valiold_ServerValidate);
			// Both validators get the same handler, which tells them apart by its source argument.
			Valinewpass.ServerValidate+=new ServerValidateEventHandler(Valiold_ServerValidate);

			btOk.Click+=new EventHandler(btOk_Click);
			UserInfo.Text+="["+HttpUtility.HtmlEncode(Users.GetUser(context.GetIntFromQueryString("userid",-1)).UserName)+"]";
			if (!IsLoginUser)
			{
				lold.Visible=false;
				txtOld.Visible=false;
			}

			Context.Items.Add("pagetitle","更改密码");

		}

		private void btOk_Click(object sender, EventArgs e)
		{

		}

		private void Valiold_ServerValidate(object source, ServerValidateEventArgs args)
		{
		    if (IsLoginUser)
		    {
		        // The assignment inside the condition marks Valiold invalid when the old-password
		        // box is empty, so the credential check runs only on non-empty input.
		        if ((Valiold.IsValid=!txtOld.Text.Equals("")))
		        {
		            if (!(Valiold.IsValid=Users.ValidateUser(context.UserName,txtOld.Text)))
		            {
		                Valiold.ErrorMessage="旧密码输入不正确";
		            }
		        }
		        else
		        {
		            Valiold.ErrorMessage="未设置旧密码";
		            
		        }
		        
		    }
            // Example: with a minimum of 6, a five-character new password marks Valinewpass
            // invalid.
            if (txtNew.Text.Length<Users.MinRequiredPasswordLength)
		    {
		        Valinewpass.IsValid=false;
		        Valinewpass.ErrorMessage="密码长度必须大于"+Users.MinRequiredPasswordLength.ToString();
		    }
		    // Restricting the write to the Valinewpass call keeps it to one update per postback,
		    // even though the handler runs once per validator.
		    if (source==Valinewpass && Valiold.IsValid && Valinewpass.IsValid)
		    {
		        DorreTor.Components.Providers.UsersProvider.UpdatePassword(context.GetIntFromQueryString("userid",-1),txtNew.Text);
		    }
		    // Each validator gets back its own result computed above, not the combined one.
		    args.IsValid=((CustomValidator)source).IsValid;
		}
	}
}
