/*
 * Checks that a Page value the print page does not recognise gets the invalid-session message,
 * even when requested directly without signing in.
 */
using Xunit;

namespace LabResult.Tests
{
    public class PageTests
    {
        [Fact]
        public void UnknownPageSaysTheSessionIsInvalid()
        {
            using (var site = new Site(""))
            {
                string html = site.Get("LabResult/ResultPrintPreview.aspx?Page=Other");
                Assert.Contains("<div id=\"divNoData\">Authentication failed. Invalid Session</div>", html);
            }
        }
    }
}
