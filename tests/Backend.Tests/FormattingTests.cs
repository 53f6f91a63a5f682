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
    }
}
