using System.Collections;
using System.Data;
using PelraNex.Controls;
using Xunit;

namespace Backend.Tests.Controls
{
    public class ListTests
    {
        internal static DataTable Rows(int count)
        {
            DataTable table = new DataTable();
            table.Columns.Add("id", typeof(int));
            table.Columns.Add("title", typeof(string));
            table.Columns.Add("text", typeof(string));
            for (int i = 1; i <= count; i++)
                table.Rows.Add(i, "Title " + i, "Text <" + i + ">");
            return table;
        }

        [Fact]
        public void SimpleListShowsTheRequestedPageOfItsRows()
        {
            SimpleList list = new SimpleList();
            list.AllowPaging = true;
            list.AutoPaging = true;
            list.PageSize = 10;
            list.Navigates.Add("{1}", "show.aspx?id={0}");
            list.DataSource = Rows(25);

            string html = ControlPage.RenderAt("http://127.0.0.1/list.aspx?page=3", list);

            Assert.Contains("<li><a href=\"show.aspx?id=21\">Title 21</a></li>", html);
            Assert.DoesNotContain("id=20\"", html);
            Assert.Contains("记录总数:25 总页数:3 当前页:3", html);
        }

        [Fact]
        public void SpecialListWritesImageTitleAndText()
        {
            SpecialList list = new SpecialList();
            list.ImageUrlFormat = "/pics/{0}.jpg";
            list.TitleNavigates.Add("{1}", "show.aspx?id={0}");
            list.TextNavigates.Add("{2}", "");
            list.DataSource = Rows(1);

            string html = ControlPage.Render(list);

            Assert.Contains("src=\"/pics/1.jpg\"", html);
            Assert.Contains("<a href=\"show.aspx?id=1\">Title 1</a>", html);
            Assert.Contains("Text", html);
        }

        [Fact]
        public void SearchListWritesTitleTextAndInfoRows()
        {
            SearchList list = new SearchList();
            list.TitleNavigates.Add("{1}", "show.aspx?id={0}");
            list.TextNavigates.Add("{2}", "");
            list.InfoNavigates.Add("#{0}", "");
            list.DataSource = Rows(2);

            string html = ControlPage.Render(list);

            Assert.Contains("<a href=\"show.aspx?id=2\">Title 2</a>", html);
            Assert.Contains("#2", html);
        }

        [Fact]
        public void PictureListLaysItsImagesOutInRows()
        {
            PictureList list = new PictureList();
            list.ColumnsCount = 2;
            list.ImageUrlFormat = "/pics/{0}.jpg";
            list.LinkUrlFormat = "show.aspx?id={0}";
            list.DataSource = Rows(3);

            string html = ControlPage.Render(list);

            Assert.Contains("<a href=\"show.aspx?id=3\"><img src=\"/pics/3.jpg\"", html);
        }

        [Fact]
        public void ForumListWritesEachPostWithEncodedValues()
        {
            ForumList list = new ForumList();
            list.ShowUserInfo = false;
            list.TitleFormat = "{1}";
            list.TextFormat = "{2}";
            list.DataSource = Rows(1);

            string html = ControlPage.Render(list);

            Assert.Matches("<h2>\\s*Title 1\\s*</h2>", html);
            Assert.Contains("Text &lt;1&gt;", html);
        }

        [Fact]
        public void DataColumnListWritesACellPerColumn()
        {
            DataColumnList list = new DataColumnList();
            ColumnItem title = new ColumnItem();
            title.Link.Add("{1}", "show.aspx?id={0}");
            ColumnItem id = new ColumnItem();
            id.Link.Add("No. {0}", "");
            list.Items.Add(title);
            list.Items.Add(id);
            list.DataSource = Rows(1);

            string html = ControlPage.Render(list);

            Assert.Contains("<a href=\"show.aspx?id=1\">Title 1</a>", html);
            Assert.Contains("No. 1", html);
        }

        public class Book
        {
            public string Name { get; set; }
            public int Pages { get; set; }
        }

        [Fact]
        public void MetaDataListAndViewFillTheirFormatsFromTheObjectsProperties()
        {
            MetaDataList list = new MetaDataList();
            list.BeginHtmlText = "<ol>";
            list.EndHtmlText = "</ol>";
            list.ItemFormatString = "<li>[@rowindex] {Name}</li>";
            list.AlternatingItemFormatString = "<li class=\"alt\">[@rowindex] {Name}</li>";
            list.DataSource = new ArrayList { new Book { Name = "A", Pages = 1 }, new Book { Name = "B", Pages = 2 } };
            list.DataBind();
            MetaDataView view = new MetaDataView();
            view.FormatString = "{Name} has {Pages} pages";
            view.DataSource = new Book { Name = "C", Pages = 30 };
            view.DataBind();

            string html = ControlPage.Render(list, view);

            Assert.Contains("<ol><li>1 A</li><li class=\"alt\">2 B</li></ol>", html);
            Assert.Contains("C has 30 pages", html);
        }
    }
}
