/*
 * Fills a drop-down list with the names and numeric values of the enum named by EnumType, loaded
 * from AssemblyFile when one is given; both settings live in ViewState, and the list binds itself
 * on the first request.
 */
namespace PelraNex.Controls
{
	using System;
	using System.Drawing;
	using System.Web.UI.WebControls;
	using System.ComponentModel;
	using System.Web.UI;
	using System.Reflection;

	[ToolboxBitmap(typeof(EnumDropDownList),"Resource.Control.bmp")]
	[ToolboxData("<{0}:EnumDropDownList runat=server></{0}:EnumDropDownList>")]
	public class EnumDropDownList: DropDownList
	{
		[Bindable(true),
		Category("Appearance"),
		DefaultValue(false)]
		public string EnumType
		{
			get
			{
				object val=ViewState["EnumType"];
				if(val!=null)
				{
					return (string)val;
				}
				return "";
			}
			set
			{
               
					ViewState["EnumType"]=value;
              
			}
		}


		[Bindable(true),
		Category("Appearance"),
		DefaultValue(false)]
		public string AssemblyFile
		{
			get
			{
				object val=ViewState["AssemblyFile"];
				if(val!=null)
				{
					return (string)val;
				}
				return "";
			}
			set
			{
					ViewState["AssemblyFile"]=value;
			}
		}
       

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad (e);
			// Binding only on the first request leaves postbacks to the items restored from
			// ViewState, which keeps the user's selection.
			if(Page!=null && !Page.IsPostBack)
			{
				DataBind();
			}
		}

		public override void DataBind()
		{
			Type enumType=GetEnumType();
			if(enumType==null)
			{
				return;
			}
			Array arr =Enum.GetValues(enumType);
			// The page may have bound the list before OnLoad binds it again.
			Items.Clear();
			// Each value is unboxed to int, so the enum's underlying type must be int; the item
			// text is the name and the value the number, e.g. Red = 2 gives text Red, value "2".
			foreach(int i in arr)
			{
				string text=Enum.GetName(enumType,i);
				ListItem item=new ListItem(text,i.ToString());
				AddItem(item);
			}
		}

		protected virtual Type GetEnumType()
		{
			if(string.IsNullOrEmpty(EnumType))
			{
				return null;
			}
			if(string.IsNullOrEmpty(AssemblyFile))
			{
				// Without an assembly file, Type.GetType needs an assembly-qualified name unless
				// the enum is in the calling assembly or mscorlib; an unknown name yields null and
				// nothing is bound.
				return Type.GetType(EnumType);
			}
			else
			{
				Assembly ass= Assembly.LoadFrom(AssemblyFile);
				return ass.GetType(EnumType);
			}
		}

		protected virtual void AddItem(ListItem item)
		{
			Items.Add(item);
		}
	}
}
