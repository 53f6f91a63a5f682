using System;
using System.Web;
using System.Web.UI;

namespace PelraNex.Controls
{
	/// <summary>
	/// 数据绑定事件
	/// </summary>
	public class ListBindingEventArgs : EventArgs
	{
        /// <summary>
        /// 写入器
        /// </summary>
        public readonly HtmlTextWriter Writer;
        /// <summary>
        /// 数据
        /// </summary>
        public readonly object Data;
        /// <summary>
        /// 自定义值数组
        /// </summary>
        public readonly object[] Customs;

		/// <summary>
		/// 构造器
		/// </summary>
        public ListBindingEventArgs(HtmlTextWriter writer,object data) 
			: base()
		{
			// Customs stays null with this constructor.
			Writer = writer;
			Data = data;
		}
		
		
		/// <summary>
		/// 构造器
		/// </summary>
        public ListBindingEventArgs(HtmlTextWriter writer, object data, object[] customs) 
			: base()
		{
			Writer = writer;
			Data = data;
			Customs = customs;
		}
	}
}
