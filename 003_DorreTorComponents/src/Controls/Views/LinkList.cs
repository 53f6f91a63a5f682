/*
 * Builds a fixed "友情链接" box. It holds one SimpleList, bound in the constructor to
 * Links.GetLinks(), with 100 items per page.
 */
using PelraNex.Controls;
using PelraNex.Controls.Template;

namespace DorreTor.Components.Controls.Views
{
	/// <summary>
	/// 版块友情链接列表			
	/// </summary>
	public class LinkList : TemplateContainer
	{
		public LinkList()
		{
			Header.Text = "友情链接";
			SimpleList list = new SimpleList();
			list.Navigates.Add("{1}",@"{2}->_blank");
			list.DataSource = Links.GetLinks();
			list.PageSize = 100;
			list.MaxLenght = 100;
			ListItems.Add(list);
		}
	}
}
