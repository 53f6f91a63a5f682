/*
 * Tests the site's friendly links, content resources and featured image index against the shared
 * forum database, through the static Links, Resources and ImageIndexs classes. Each test adds
 * rows, checks the listings returned as DataTable or single objects, changes them, and deletes
 * them again.
 */
using System;
using System.Data;
using System.Linq;
using DorreTor.Components;
using Xunit;

namespace Backend.Tests
{
    // Friendly links, content blocks and the featured image index over the real database,
    // through Links, Resources and ImageIndexs (cached as the site uses them).
    [Collection("Forum database")]
    public class SiteDataTests
    {
        public SiteDataTests(ForumDatabase db)
        {
            // xUnit builds a new instance per test, so NewRequest runs before each test.
            ForumDatabase.NewRequest();
        }

        static string[] Column(DataTable dt, int column)
        {
            // Turns one column, chosen by ordinal, into an array of strings, so whole listings can
            // be compared in one assertion.
            return dt.Rows.Cast<DataRow>().Select(r => r[column].ToString()).ToArray();
        }

        [Fact]
        public void LinksAreAddedListedReorderedAndDeleted()
        {
            Links.AddLink("Mono", "http://www.mono-project.com/");
            Links.AddLink("PostgreSQL", "http://www.postgresql.org/");
            // Links come back in the order they were added, with the id in column 0, the name in
            // column 1 and the URL in column 2.
            DataTable links = Links.GetLinks();
            Assert.Equal(new[] { "Mono", "PostgreSQL" }, Column(links, 1));
            Assert.Equal("http://www.postgresql.org/", links.Rows[1][2]);

            // Moving the second link with true puts it ahead of the first.
            Links.ChangeLinkSortOrder((int)links.Rows[1][0], true);
            Assert.Equal(new[] { "PostgreSQL", "Mono" }, Column(Links.GetLinks(), 1));

            // The id still comes from the table read before reordering, so the link deleted is the
            // second one added.
            Links.DeleteLink((int)links.Rows[1][0]);
            Assert.Equal(new[] { "Mono" }, Column(Links.GetLinks(), 1));
        }

        [Fact]
        public void ResourcesAreAddedPagedUpdatedAndDeleted()
        {
            Resource about = new Resource();
            about.Code = "S-about";
            about.Title = "About";
            about.Text = "<p>about us</p>";
            about.Style = 1;
            // AddResource returns the stored resource, whose Id is used later for update and
            // delete; the copy for contact is not kept.
            about = Resources.AddResource(about);
            Resource contact = new Resource();
            contact.Code = "contact";
            contact.Title = "Contact";
            contact.Text = "<p>mail us</p>";
            Resources.AddResource(contact);

            // The new database holds the site's footer, S-Footer, first.
            int count = 0;
            // The arguments act as page size 1 and page 2, giving the second of three rows
            // (footer, About, contact), while count receives the total of 3.
            DataTable page = Resources.GetResources(ref count, 1, 2);
            Assert.Equal(3, count);
            Assert.Equal(new[] { "S-about" }, Column(page, page.Columns["code"].Ordinal));
            Assert.Equal("<p>about us</p>", Resources.GetResource("S-about").Text);
            // GetResources(1) lists the footer and About but not contact, the only resource whose
            // Style was left unset.
            Assert.Equal(new[] { "页脚", "About" }, Column(Resources.GetResources(1), page.Columns["title"].Ordinal));

            about.Text = "<p>all about us</p>";
            // Raising SortOrder to 5 moves About behind contact, so page 2 of size 1 now holds
            // contact.
            about.SortOrder = 5;
            Resources.UpdateResource(about);
            Assert.Equal("<p>all about us</p>", Resources.GetResource(about.Id).Text);
            Assert.Equal(new[] { "contact" }, Column(Resources.GetResources(ref count, 1, 2), page.Columns["code"].Ordinal));

            Resources.DeleteResource(about.Id);
            Assert.Null(Resources.GetResource(about.Id));
            // A page of size 10 returns both remaining resources.
            Assert.Equal(new[] { "S-Footer", "contact" }, Column(Resources.GetResources(ref count, 10, 1), page.Columns["code"].Ordinal));
        }

        [Fact]
        public void ImageIndexEntriesAreAddedListedUpdatedAndDeleted()
        {
            ImageIndex index = new ImageIndex();
            index.PostId = 42;
            index.ImageUrl = "42.jpg";
            index.Subject = "Harbour";
            index.Comment = "at dawn";
            index.PostDate = new DateTime(2024, 5, 1, 8, 0, 0);
            ImageIndexs.CreateIndex(index);
            // The listing's columns must be post id, image URL, subject, comment and post date in
            // that order, with the id coming back as an int.
            Assert.Equal(new object[] { 42, "42.jpg", "Harbour", "at dawn", index.PostDate }, ImageIndexs.GetIndexs().Rows[0].ItemArray);

            index.Comment = "at dusk";
            ImageIndexs.UpdateIndex(index);
            // Entries are looked up by post id, here 42.
            Assert.Equal("at dusk", ImageIndexs.GetIndex(42).Comment);

            ImageIndexs.DeleteIndex(42);
            Assert.Null(ImageIndexs.GetIndex(42));
            Assert.Equal(0, ImageIndexs.GetIndexs().Rows.Count);
        }
    }
}
