/*
 * Renders the three Meta.Educ site controls together at a page one folder below the site root. It
 * checks the preset title, stylesheet path, borders and location label they write, even though
 * nothing is set on them beyond one header text and one navigation node.
 */
using Meta.Educ.Components.Controls;
using Xunit;

namespace Backend.Tests.Controls
{
    public class EducControlsTests
    {
        [Fact]
        public void TheThreeSiteControlsRenderTheirPresetLook()
        {
            PageHead head = new PageHead();
            // Default meta tags are turned off, as in the HtmlHeader test.
            head.DefaultMeta = false;
            SelectedNavigation nav = new SelectedNavigation();
            nav.Nodes.Add("首页", "/default.aspx");
            TemplateContainer box = new TemplateContainer();
            box.ID = "box";
            box.Header.Text = "栏目";

            // The container's images climb one folder, so its pages sit one folder down.
            string html = ControlPage.RenderAt("http://127.0.0.1/paint/default.aspx", head, nav, box);

            Assert.Contains("<title>少儿绘画网</title>", html);
            Assert.Contains("href=\"../../skins/default/style/common.css\"", html);
            Assert.Contains("border-color:Sienna;border-width:1px;border-style:Dotted;", html);
            Assert.Contains("你所在的位置:", html);
            Assert.Contains("<a href=\"/default.aspx\">首页</a>", html);
            Assert.Contains("border-color:PowderBlue;border-width:1px;border-style:Solid;", html);
            Assert.Contains("margin:1px", html);
            Assert.Contains("栏目", html);
        }
    }
}
