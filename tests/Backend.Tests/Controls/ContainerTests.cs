/*
 * xUnit tests that build PelraNex container and header controls in code, render each one through
 * ControlPage.Render and check the markup. They cover child placement under FileContainer,
 * list-then-skin order in TemplateContainer, Content regions in ContentContainer with and without
 * a template, and the tag order that HtmlHeader writes.
 */
using System.Web.UI.WebControls;
using PelraNex.Controls;
using PelraNex.Controls.MasterPages;
using Xunit;

namespace Backend.Tests.Controls
{
    public class ContainerTests
    {
        [Fact]
        public void FileContainerBoxesItsChildrenUnderTheHeader()
        {
            FileContainer box = new FileContainer();
            box.ID = "box";
            box.Header.Text = "Box title";
            box.Controls.Add(new Literal { Text = "inside" });

            string html = ControlPage.Render(box);

            Assert.Contains("<div id=\"box\">", html);
            Assert.Contains("Box title", html);
            // The content div must wrap the child with only whitespace around it.
            Assert.Matches("<div id=\"box-content\">\\s*inside\\s*</div>", html);
        }

        [Fact]
        public void CustomContainerWritesItsListsThenItsDataHandlersSkinFilledFromItsObject()
        {
            TemplateContainer box = new TemplateContainer();
            box.ID = "box";
            SimpleList list = new SimpleList();
            list.Navigates.Add("{1}", "show.aspx?id={0}");
            list.DataSource = ListTests.Rows(2);
            box.ListItems.Add(list);
            ObjectViewControl view = new ObjectViewControl();
            view.DataSource = new WidgetTests.Profile { Name = "Ann", City = "Oslo" };
            // The view is the container's data handler; its skin fills each ValueBox from the
            // profile property with the same ID.
            box.DataHandler = view;
            box.SkinFileUrl = Skins.Add("ObjectView.ascx",
                "<t:ValueBox ID=\"Name\" runat=\"server\" /> lives in <t:ValueBox ID=\"City\" runat=\"server\" />");

            string html = ControlPage.Render(box);

            Assert.Contains("<!-- start: write list -->", html);
            // Title 2, the last list item, must be followed by the end marker with no exclamation
            // mark in between and then by the skin's inputs, which shows the list is written
            // before the handler.
            Assert.Matches("Title 2</a>[^!]*<!-- end: write list -->\\s*<span><input type=\"text\" value=\"Ann\" [^>]*/>"
                + " lives in <input type=\"text\" value=\"Oslo\"", html);
        }

        [Fact]
        public void ContentContainerRendersItsContentRegionsAndLetsViewsFindThem()
        {
            ContentContainer master = new ContentContainer();
            master.ID = "Container";
            PelraNex.Controls.MasterPages.Content region = new PelraNex.Controls.MasterPages.Content();
            region.ID = "MapPathRegion";
            region.Controls.Add(new Literal { Text = "breadcrumb here" });
            master.Items.Add(region);

            string html = ControlPage.Render(master);

            Assert.Contains("breadcrumb here", html);
            // Adding the region to Items must set its ParentContainer back to the master.
            Assert.Same(master, region.ParentContainer);
            Assert.Same(region, master.Items[0]);
        }

        [Fact]
        public void ContentContainerPutsEachContentIntoTheTemplatesControlOfItsId()
        {
            ContentContainer master = new ContentContainer();
            master.TemplateFile = Skins.Add("Master.ascx",
                "<b><asp:PlaceHolder ID=\"Top\" runat=\"server\" /></b><i><asp:PlaceHolder ID=\"Bottom\" runat=\"server\" /></i>");
            foreach (string id in new[] { "Top", "Bottom" })
            {
                PelraNex.Controls.MasterPages.Content region = new PelraNex.Controls.MasterPages.Content();
                region.ID = id;
                region.Controls.Add(new Literal { Text = id + " text" });
                master.Items.Add(region);
            }

            string html = ControlPage.Render(master);

            // The exact text means each region took its PlaceHolder's place with nothing extra
            // inside the b and i tags.
            Assert.Contains("<b>Top text</b><i>Bottom text</i>", html);
        }

        [Fact]
        public void HtmlHeaderWritesTitleMetaStyleAndScriptInThatOrder()
        {
            PelraNex.Controls.HtmlHeader head = new PelraNex.Controls.HtmlHeader();
            head.DefaultMeta = false;
            // Parts are added in reverse of the expected output order, so the test checks that
            // rendering imposes title, meta, style, script order instead of keeping insertion
            // order.
            head.AddScript("/js/site.js");
            head.AddStyle("/css/site.css");
            head.AddMeta(AddMetaStyle.KEYWords, "forum");
            head.Title = "Site";

            string html = ControlPage.Render(head);

            int title = html.IndexOf("<title>Site</title>");
            int meta = html.IndexOf("<meta name=\"KEYWords\" content = \"forum\">");
            int style = html.IndexOf("<link rel=\"stylesheet\" href=\"/css/site.css\"");
            int script = html.IndexOf("/js/site.js");
            Assert.True(title >= 0 && meta > title && style > meta && script > style, html);
            // The output must also reference WebResource.axd, which none of the added parts do.
            Assert.Contains("WebResource.axd?d=", html);
        }
    }
}
