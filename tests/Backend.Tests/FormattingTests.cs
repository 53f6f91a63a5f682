/*
 * Checks three text helpers: Formatting's replacement of bracketed placeholders,
 * HtmlImage.MatchImg's extraction of image sources from HTML, and FileRender's choice between an
 * img tag and a link.
 */
using PelraNex;
using Xunit;

namespace Backend.Tests
{
    public class FormattingTests
    {
        [Fact]
        public void ReplacesBracketedNamesIgnoringCase()
        {
            Formatting f = new Formatting();
            f.Add("Name", "forum");
            Assert.Equal("<b>forum</b> and forum", f.Format("<b>[name]</b> and [NAME]"));
        }

        [Fact]
        public void HtmlImageReturnsTheWholeImageUrls()
        {
            // Sources are matched both quoted and unquoted, and the query string stays part of the
            // URL.
            Assert.Equal(new[] { "/c/three.gif", "/d/x.jpg?w=1" },
                PelraNex.Regular.HtmlImage.MatchImg("<img src=/c/three.gif width=5><p><img src=\"/d/x.jpg?w=1\" alt=\"big\"></p>"));
        }

        [Fact]
        public void FileRenderShowsAnImageAndLinksOtherFiles()
        {
            // The space in the path is left as is, not encoded.
            Assert.Equal("<img src='/files/my photo.jpg' border='0'/>", new PelraNex.Scripting.FileRender("/files/my photo.jpg").FileRenderString());
            Assert.Equal("<a href='/files/notes.txt'>notes.txt</a>", new PelraNex.Scripting.FileRender("/files/notes.txt").FileRenderString());
        }
    }
}
