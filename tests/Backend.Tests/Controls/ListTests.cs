/*
 * Binds the list controls to a small DataTable from Rows, or to plain objects, then renders them
 * and checks the markup. Format strings such as "{1}" refer to a row's columns by position, so {0}
 * is id, {1} is title and {2} is text. The paging tests render at a URL with a page query
 * parameter, from which the lists choose their page. MetaDataList and MetaDataView fill {Property}
 * placeholders from object properties and from a DataSet's first table.
 */
using System.Collections;
using System.Data;
using System.Text.RegularExpressions;
using PelraNex.Controls;
using Xunit;

namespace Backend.Tests.Controls
{
    public class ListTests
    {
        /// <summary>
        /// Makes count rows with ids 1 to count. The text column holds angle brackets, for example
        /// "Text &lt;3&gt;", so tests can see whether a list HTML-encodes it. The method is
        /// internal so other test classes can reuse it.
        /// </summary>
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
            // The first argument is the link text format and the second the URL format, so each
            // item links its title to its own id.
            list.Navigates.Add("{1}", "show.aspx?id={0}");
            list.DataSource = Rows(25);

            string html = ControlPage.RenderAt("http://127.0.0.1/list.aspx?page=3", list);

            // 25 rows at 10 per page make 3 pages. Page 3 holds rows 21 to 25, so 21 comes first
            // and 20, which belongs to page 2, must be absent. The summary gives total records,
            // total pages and the current page.
            Assert.Contains("<li><a href=\"show.aspx?id=21\">Title 21</a></li>", html);
            Assert.DoesNotContain("id=20\"", html);
            Assert.Contains("记录总数:25 总页数:3 当前页:3", html);
        }

        [Fact]
        public void SimpleListWritesItsSeparatorAfterEachItem()
        {
            SimpleList list = new SimpleList();
            list.Separator = "<hr />";
            list.Navigates.Add("{1}", "show.aspx?id={0}");
            list.DataSource = Rows(2);

            string html = ControlPage.Render(list);

            // The separator follows each item's </li> and comes before the next <li>.
            Assert.Contains("Title 1</a></li><hr /><li>", html);

            // Setting the source to null clears the rows bound before.
            list.DataSource = null;
            Assert.DoesNotContain("Title 1", ControlPage.Render(list));
        }

        [Fact]
        public void SpecialListWritesImageTitleAndText()
        {
            SpecialList list = new SpecialList();
            list.ImageUrlFormat = "/pics/{0}.jpg";
            list.TitleNavigates.Add("{1}", "show.aspx?id={0}");
            // An empty URL format writes the text without a link.
            list.TextNavigates.Add("{2}", "");
            list.DataSource = Rows(1);

            string html = ControlPage.Render(list);

            // ImageUrlFormat's {0} takes the row's id.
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
            // "#{0}" with no URL gives "#2" for the second row.
            list.InfoNavigates.Add("#{0}", "");
            list.DataSource = Rows(2);

            string html = ControlPage.Render(list);

            Assert.Contains("<a href=\"show.aspx?id=2\">Title 2</a>", html);
            Assert.Contains("#2", html);
        }

        [Fact]
        public void PictureListLaysThePagesImagesOutInRows()
        {
            PictureList list = new PictureList();
            list.ColumnsCount = 2;
            list.AllowPaging = true;
            list.AutoPaging = true;
            list.PageSize = 3;
            list.ImageUrlFormat = "/pics/{0}.jpg";
            list.LinkUrlFormat = "show.aspx?id={0}";
            list.DataSource = Rows(7);

            string html = ControlPage.RenderAt("http://127.0.0.1/list.aspx?page=2", list);

            // Page 2 holds items 4 to 6: 4 opens the first row, 6 the second.
            string rows = Regex.Replace(html, ">\\s+<", "><");
            // With 2 columns and 3 items per page, items 4 and 5 fill the first row and 6 starts
            // the second.
            Assert.Matches("<tr><td[^>]*><table><tr><td[^>]*><a href=\"show.aspx\\?id=4\"><img src=\"/pics/4.jpg\"", rows);
            Assert.Matches("</td></tr><tr><td[^>]*><table><tr><td[^>]*><a href=\"show.aspx\\?id=6\"", rows);
        }

        [Fact]
        public void ForumListWritesEachPostWithEncodedValues()
        {
            ForumList list = new ForumList();
            // With user info turned off, each post is only its title and text.
            list.ShowUserInfo = false;
            list.TitleFormat = "{1}";
            list.TextFormat = "{2}";
            list.DataSource = Rows(1);

            string html = ControlPage.Render(list);

            Assert.Matches("<h2>\\s*Title 1\\s*</h2>", html);
            // The text column is HTML-encoded, so "<1>" comes out as "&lt;1&gt;".
            Assert.Contains("Text &lt;1&gt;", html);
        }

        [Fact]
        public void DataColumnListWritesACellPerColumn()
        {
            DataColumnList list = new DataColumnList();
            ColumnItem title = new ColumnItem();
            title.Link.Add("{1}", "show.aspx?id={0}");
            ColumnItem id = new ColumnItem();
            // A link with an empty URL writes "No. 1" as plain text.
            id.Link.Add("No. {0}", "");
            list.Items.Add(title);
            list.Items.Add(id);
            list.DataSource = Rows(1);

            string html = ControlPage.Render(list);

            Assert.Contains("<a href=\"show.aspx?id=1\">Title 1</a>", html);
            Assert.Contains("No. 1", html);
        }

        /// <summary>
        /// A plain object whose properties the meta controls read by name.
        /// </summary>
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
            // [@rowindex] counts from 1, and the alternating format is used for the second item.
            list.ItemFormatString = "<li>[@rowindex] {Name}</li>";
            list.AlternatingItemFormatString = "<li class=\"alt\">[@rowindex] {Name}</li>";
            list.DataSource = new ArrayList { new Book { Name = "A", Pages = 1 }, new Book { Name = "B", Pages = 2 } };
            list.DataBind();
            MetaDataView view = new MetaDataView();
            view.FormatString = "{Name} has {Pages} pages";
            view.DataSource = new Book { Name = "C", Pages = 30 };
            view.DataBind();

            string html = ControlPage.Render(list, view);

            // The begin and end texts wrap the items with no whitespace in between.
            Assert.Contains("<ol><li>1 A</li><li class=\"alt\">2 B</li></ol>", html);
            Assert.Contains("C has 30 pages", html);

            // A data set's first table, as the list's source and as a property of the viewed object
            // (which also has a plain property named Item); without a source the list binds nothing.
            DataSet shelf = new DataSet();
            shelf.Tables.Add("books").Columns.Add("Name");
            shelf.Tables[0].Rows.Add("D");
            MetaDataList fromSet = new MetaDataList { ItemFormatString = "<p>{Name}</p>", DataSource = shelf };
            fromSet.DataBind();
            // The format after the comma is applied to each row of Shelf's first table, with
            // [#Name#] replaced by the row's Name, so the one row D gives "D;".
            MetaDataView shelfView = new MetaDataView { FormatString = "Shelf: {Shelf,a='[#Name#];'}{Missing}", DataSource = new { Shelf = shelf, Item = "plain" } };
            shelfView.DataBind();
            // A list with no DataSource is bound only to show that DataBind gets through it.
            new MetaDataList().DataBind();

            html = ControlPage.Render(fromSet, shelfView);

            Assert.Contains("<p>D</p>", html);
            Assert.Contains("Shelf: D;", html);
        }

        [Fact]
        public void MetaDataViewWritesDatesInItsDateTimeFormat()
        {
            MetaDataView view = new MetaDataView();
            view.FormatString = "{Name} came out {Printed}";
            // DateTime properties follow DateTimeFormat, so 2024-03-09 14:05 is written as
            // "2024-03-09" without the time.
            view.DateTimeFormat = "yyyy-MM-dd";
            view.DataSource = new { Name = "C", Printed = new System.DateTime(2024, 3, 9, 14, 5, 0) };
            view.DataBind();

            string html = ControlPage.Render(view);

            Assert.Contains("C came out 2024-03-09", html);
        }
    }
}
