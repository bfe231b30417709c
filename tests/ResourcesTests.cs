/*
 * Checks that the generated Resources class gives non-empty strings for three keys, and that the
 * FsHighlighting bytes parse as XML whose root is a SyntaxDefinition element named F#.
 */
using System.IO;
using System.Xml;
using Xunit;

namespace Funtastic.Tests
{
    public class ResourcesTests
    {
        [Fact]
        public void Resources_HoldTheStringsAndTheFsHighlightingDefinition()
        {
            Assert.False(string.IsNullOrEmpty(Properties.Resources.MainWindow_btnopen_Click_OpenAnyway));
            Assert.False(string.IsNullOrEmpty(Properties.Resources.MainWindow_Window_Closing_Question));
            Assert.False(string.IsNullOrEmpty(Properties.Resources.PrepareFsi_Open_folder_which_contains_Fsi));

            var xshd = new XmlDocument();
            // FsHighlighting is a byte array, so it is wrapped in a stream for XmlDocument.Load.
            xshd.Load(new MemoryStream(Properties.Resources.FsHighlighting));
            Assert.Equal("SyntaxDefinition", xshd.DocumentElement.LocalName);
            Assert.Equal("F#", xshd.DocumentElement.GetAttribute("name"));
        }
    }
}
