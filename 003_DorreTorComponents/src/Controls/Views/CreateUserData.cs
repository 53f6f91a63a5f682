/*
 * Handles the registration form. Text boxes and validators are looked up by ID, and the server
 * check runs on "CreateValidator". That check tests the username length, then the password length,
 * then creates the user, and reports each failure through the matching validator. On success the
 * new user becomes the current user, joins "Registered Users" and is redirected to the home page.
 */
using System.Web.UI;
using System.Web.UI.WebControls;

using PelraNex;
using PelraNex.Controls;
using PelraNex.Controls.CF;
using PelraNex.Controls.Template;
using BaseTemplateControl = PelraNex.Controls.Template.BaseTemplateControl;
using PelraNex.Security;

namespace DorreTor.Components.Controls.Views
{
	/// <summary>
	/// 　注册
	/// </summary>
	[System.ComponentModel.ToolboxItem(false)]
	public class CreateUserData : BaseTemplateControl
	{
		
		TextBox UserName, NickName, Password, Email;
		CustomValidator usernameValidator,nickNameValidator, passwordValidator, CreateValidator;

		protected override void  AttachChildControls()
		{
			UserName = this.FindControl("UserName") as TextBox;
			NickName = this.FindControl("NickName") as TextBox;
			Password = this.FindControl("Password") as TextBox;
			Email = this.FindControl("Email") as TextBox;
			usernameValidator = this.FindControl("usernameValidator") as CustomValidator;
			nickNameValidator = this.FindControl("nickNameValidator") as CustomValidator;
			passwordValidator = this.FindControl("passwordValidator") as CustomValidator;
			CreateValidator  = this.FindControl("CreateValidator") as CustomValidator;
			CreateValidator.ServerValidate += new ServerValidateEventHandler(ServerValidate);
			this.Context.Items.Add("pagetitle","会员注册");
		}
		
		/// <summary>
		/// The checks stop at the first failure. For example, a 2-character username sets only the
		/// username error, and the password is never checked. args.IsValid is set only on the path
		/// that calls CreateUser.
		/// </summary>
		private void ServerValidate(object source, ServerValidateEventArgs args)
		{
			
			PelraNex.Security.UserCreateStatus status; 
			string value = UserName.Text;
			if(value.Length < 3 || value.Length > 20)
			{
				usernameValidator.IsValid = false;
				usernameValidator.ErrorMessage = "帐户长度必须介于3-20位";
			}
			else
			{
				
					value = Password.Text;
					if(value.Length < Users.MinRequiredPasswordLength)
					{
						passwordValidator.IsValid = false;
						passwordValidator.ErrorMessage = "密码长度必须大于" + Users.MinRequiredPasswordLength.ToString();	
					}
						//注册
					else
					{
						User u = Users.CreateUser(UserName.Text,NickName.Text,Password.Text, Email.Text,out status);
						
						// This is an assignment inside the condition. args.IsValid records whether
						// creation returned Success, and the branch follows that same value.
						if(args.IsValid =  (status== UserCreateStatus.Success))
						{
							ContextData.Current.User = u;
							Roles.AddUserToRoles(u.UserName,new string[]{"Registered Users"});
							this.Page.Response.Redirect(Globals.ApplicationPath +"/default.aspx");

						}
						else
						{
							// A duplicate username or nickname is flagged on its own validator.
							// Any other status only sets CreateValidator's message; that validator
							// is already marked invalid through args.
							if(status == UserCreateStatus.DuplicateUserName)
							{
								usernameValidator.IsValid = false;
								usernameValidator.ErrorMessage = "用户已存在";
							}
							else if(status == UserCreateStatus.DuplicateNick)
							{
								nickNameValidator.IsValid =false;
								nickNameValidator.ErrorMessage = " 呢称已存在";
								
							}
							else CreateValidator.ErrorMessage = "注册失败";

						}
						
					}
				}
				

			}
		}

	
}
