/*
 * Displays a member's profile for the "userid" query value: user name and nickname, creation and
 * last-login times, topic and post totals, and custom fields. The custom fields are parsed from
 * the "Propertys" entry of the user's property collection. The free-text fields are HTML-encoded
 * before display. A picture is shown only when a picture URL is present.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using PelraNex;
using PelraNex.Configuration;
using PelraNex.Controls;
using PelraNex.Controls.Template;
using BaseTemplateControl = PelraNex.Controls.Template.BaseTemplateControl;

namespace DorreTor.Components.Controls.Views
{
	/// <summary>
	/// Summary description for ProfileView.
	/// </summary>
	public class ProfileView : BaseTemplateControl
	{
		private Literal user,logdate,lastlog,zone,work,QQ,MSN,Email,posttotal,pic,label;

		protected override void AttachChildControls()
		{
			int uid=ContextData.Current.GetIntFromQueryString("userid",-1);
			user=this.FindControl("user") as Literal;
			logdate=this.FindControl("logdate") as Literal;
			lastlog=this.FindControl("lastlog") as Literal;
			zone=this.FindControl("zone") as Literal;
			work=this.FindControl("work") as Literal;
			QQ=this.FindControl("QQ") as Literal;
			MSN=this.FindControl("MSN") as Literal;
			Email=this.FindControl("Email") as Literal;
			posttotal=this.FindControl("posttotal") as Literal;
			pic=this.FindControl("pic") as Literal;
			label=this.FindControl("label") as Literal;
			PelraNex.Security.User user_info=PelraNex.Security.Users.GetUser(uid);
			// Raw string that CustomPropertys parses below; zone, work, label, qq, msn, email and
			// picurl are read from it by key.
			string pp=user_info.Propertys["Propertys"];
			user.Text="<b><font face='宋体'color='#000000'>"+HttpUtility.HtmlEncode(user_info.UserName)+"-"+HttpUtility.HtmlEncode(user_info.NickName)+"</font></b>";
			CustomPropertys d=new CustomPropertys(pp);
			// The "G" format gives the short date plus long time in the current culture.
			logdate.Text=user_info.CreationDate.ToString("G");
			lastlog.Text=user_info.LastLoginDate.ToString("G");
			posttotal.Text="主帖:"+user_info.Propertys["TotalTopics"]+"总数:"+user_info.Propertys["TotalPosts"];
			zone.Text=HttpUtility.HtmlEncode(d["zone"]);
			work.Text=HttpUtility.HtmlEncode(d["work"]);
			label.Text=HttpUtility.HtmlEncode(d["label"]);
			QQ.Text=HttpUtility.HtmlEncode(d["qq"]);
			MSN.Text=HttpUtility.HtmlEncode(d["msn"]);
			Email.Text=HttpUtility.HtmlEncode(d["email"]);
			string picUrl=d["picurl"];
			// The image tag is emitted only for a non-null, non-empty URL, and the URL is encoded
			// before going into the src attribute.
			if (!(picUrl==null ||picUrl==string.Empty)) pic.Text="<img src=\""+HttpUtility.HtmlEncode(picUrl)+"\" bord=\"0\"/>";
			Context.Items.Add("pagetitle","会员信息");
		}
	}
}
