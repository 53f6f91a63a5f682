/*
 * Header control preset at construction with site title, defaults and stylesheet.
 */
using PelraNex.Controls;
using System.Web;

namespace Meta.Educ.Components.Controls
{
    /// <summary>
    /// 头部Meta,脚本等信息
    /// </summary>
    public class PageHead : HtmlHeader
    {
        public PageHead()
        {
            base.Title = "少儿绘画网";
            base.AddVSDefault();
            // Relative path resolves against the requesting page's URL.
            base.AddStyle("../../skins/default/style/common.css");
        }
    }
}
