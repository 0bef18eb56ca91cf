/*
 * Checks that the item and status types build their properties from tab-separated lines and print
 * them back in the expected form.
 */
using Xunit;

namespace Newsbin.Remote.Tests {
    public class LibraryTests {
        [Fact]
        public void ParsesItemLines() {
            GroupFileSet set = new GroupFileSet("7\tdebian 12 iso\t650\t1");
            Assert.Equal(new object[] { 7, "debian 12 iso", 650L, true }, new object[] { set.Id, set.Subject, set.Size, set.Old });
            Assert.Equal("7: debian 12 iso, 650 bytes, old", set.ToString());
            Assert.Equal("3: a.nzb, 5 bytes, a file.nzb", new FilesFileSet("3\ta.nzb\t5\ta file.nzb").ToString());
            // Each status line is a name, then tab-separated values; SpeedSamples keeps all three,
            // and DataFolderFreeSpace, given no line, stays 0.
            NewsbinStatus status = new NewsbinStatus(new[] { "Speed\t5", "QueuedFileSize\t9", "SpeedSamples\t1\t2\t3" });
            Assert.Equal(new long[] { 5, 9, 0 }, new[] { status.Speed, status.QueuedFileSize, status.DataFolderFreeSpace });
            Assert.Equal(new long[] { 1, 2, 3 }, status.SpeedSamples);
        }
    }
}
