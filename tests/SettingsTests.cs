/*
 * Exercises the static Settings class and Document: adding recent documents with refusal of
 * repeated paths and a limit of five, a save-and-load round trip, loading a hand-written settings
 * file with a broken date, and the Name taken from FullName. Tests that use the recent list clear
 * it first, since it is shared static state.
 */
using System;
using System.IO;
using Xunit;

namespace Funtastic.Tests
{
    // Settings is static, so every test that touches it lives in this one class and runs in turn.
    public class SettingsTests
    {
        /// <summary>
        /// The third test writes this file and expects LoadValues to read it, so this path must
        /// match the file Settings uses.
        /// </summary>
        private static readonly string SettingsFile = AppDomain.CurrentDomain.BaseDirectory + "\\Settings.xml";

        [Fact]
        public void AddRecentDocument_RefusesTheSamePathAndKeepsFive()
        {
            Settings.RecentDocuments.Clear();
            var start = new DateTime(2020, 1, 1);

            Assert.True(Settings.AddRecentDocument(new Document { FullName = @"C:\s\a.fsx", Date = start }));
            // The same path with a later date is refused, so the refusal goes by FullName, not by
            // date.
            Assert.False(Settings.AddRecentDocument(new Document { FullName = @"C:\s\a.fsx", Date = start.AddDays(1) }));
            // A path that a stored path starts with is another document.
            Assert.True(Settings.AddRecentDocument(new Document { FullName = @"C:\s\a.fs", Date = start.AddDays(1) }));
            // Adds 2.fsx to 5.fsx, dated start+2 to start+5, for six documents in all; five
            // remain, with a.fsx gone, which was both first added and earliest dated.
            for (int i = 2; i <= 5; i++)
            {
                Settings.AddRecentDocument(new Document { FullName = @"C:\s\" + i + ".fsx", Date = start.AddDays(i) });
            }

            Assert.Equal(5, Settings.RecentDocuments.Count);
            Assert.DoesNotContain(Settings.RecentDocuments, d => d.FullName == @"C:\s\a.fsx");
            Assert.Contains(Settings.RecentDocuments, d => d.FullName == @"C:\s\a.fs");
        }

        [Fact]
        public void SaveValues_ThenLoadValues_GivesTheSettingsBack()
        {
            Settings.RecentDocuments.Clear();
            Settings.FsPath = @"C:\fsharp";
            Settings.WindowLayout = Layout.Hidden;
            Settings.AddRecentDocument(new Document { FullName = @"C:\s\b.fsx", Date = new DateTime(2021, 2, 3, 4, 5, 6) });
            Settings.SaveValues();

            // Every saved value is overwritten so the asserts can only pass if LoadValues reads
            // them back from the file.
            Settings.FsPath = "";
            Settings.WindowLayout = Layout.Vertical;
            Settings.RecentDocuments.Clear();
            Settings.LoadValues();

            Assert.Equal(@"C:\fsharp", Settings.FsPath);
            Assert.Equal(Layout.Hidden, Settings.WindowLayout);
            var document = Assert.Single(Settings.RecentDocuments);
            Assert.Equal(@"C:\s\b.fsx", document.FullName);
            Assert.Equal(new DateTime(2021, 2, 3, 4, 5, 6), document.Date);
        }

        [Fact]
        public void LoadValues_StopsAtAnUnreadableDate()
        {
            Settings.RecentDocuments.Clear();
            // Dates are written with DateTime's default ToString in the current culture; the
            // middle entry cannot be parsed as a date.
            File.WriteAllText(SettingsFile,
                "<Settings><Main><FsPath>C:\\f</FsPath><WindowLayout>Horizontal</WindowLayout></Main>" +
                "<RecentDocuments>" +
                "<Document><FullName>C:\\s\\1.fsx</FullName><Date>" + new DateTime(2022, 1, 1) + "</Date></Document>" +
                "<Document><FullName>C:\\s\\2.fsx</FullName><Date>not a date</Date></Document>" +
                "<Document><FullName>C:\\s\\3.fsx</FullName><Date>" + new DateTime(2022, 1, 3) + "</Date></Document>" +
                "</RecentDocuments></Settings>");

            Settings.LoadValues();

            Assert.Equal(@"C:\f", Settings.FsPath);
            Assert.Equal(Layout.Horizontal, Settings.WindowLayout);
            // Only 1.fsx is kept: 3.fsx has a valid date but follows the bad entry, so loading
            // stops there instead of skipping it.
            Assert.Equal(@"C:\s\1.fsx", Assert.Single(Settings.RecentDocuments).FullName);
        }

        [Fact]
        public void DocumentName_IsThePartAfterTheLastBackslash()
        {
            Assert.Equal("a.fsx", new Document { FullName = @"C:\scripts\a.fsx" }.Name);
        }
    }
}
