/*
 * Login form view: AttachChildControls finds the UserId, Password and loginValidator template
 * controls and hooks the validator's server check. The check validates the credentials, then
 * either shows an error or sets the forms cookie and redirects to the site root.
 */
using System.Web.UI;
using System.Web.UI.WebControls;
using System.ComponentModel;
using PelraNex;
using PelraNex.Security;
using PelraNex.Controls.Template;
namespace DorreTor.Components.Controls.Views
{
	[ToolboxItem(false)]
	public class LoginData : BaseTemplateControl
	{
		private TextBox UserId; //用户账号
		private	TextBox Password;//用户密码
		private CustomValidator	loginValidator;//验证
		protected override void AttachChildControls() {
			UserId	= (TextBox)this.FindControl("UserId");
			Password	= (TextBox)this.FindControl("Password");
			loginValidator	=(CustomValidator)this.FindControl("loginValidator");
			loginValidator.ServerValidate += new ServerValidateEventHandler(ServerValidate);
		}
		/// <summary>
		/// 验证
		/// </summary>
		private void ServerValidate(object source, ServerValidateEventArgs args){
			// args.IsValid is assigned inside the condition, so a failed check both marks the
			// validator invalid and sets its message.
			if(!(args.IsValid = Users.ValidateUser(UserId.Text,Password.Text))){
				loginValidator.ErrorMessage="登录信息错误";
			}
			else
			{
				ContextData cd =ContextData.Current;
				System.Web.Security.FormsAuthentication.SetAuthCookie(UserId.Text ,false);
				Page.Response.Redirect(Globals.UrlBase);				
			}
		}
	}
}
