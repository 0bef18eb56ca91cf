/*
 * Turns the tab-separated name and number lines of a status reply into properties. Names other
 * than the five it knows are skipped, and a property whose line is missing keeps 0 or an empty
 * list.
 */
using System.Collections.Generic;
using System.Linq;

namespace Newsbin.Remote {
    /// <summary>
    /// The server's status, read from the items of a GetStatus reply: a name, then its numbers.
    /// </summary>
    public class NewsbinStatus {
        public long Speed { get; private set; }
        public long DownloadFolderFreeSpace { get; private set; }
        public long DataFolderFreeSpace { get; private set; }
        public long QueuedFileSize { get; private set; }
        public List<long> SpeedSamples { get; private set; } = new List<long>();

        public NewsbinStatus(IEnumerable<string> items) {
            foreach (string item in items) {
                string[] fields = item.Split('\t');
                // Every field after the name is parsed before the name is checked, so a line with
                // an unknown name still throws if a field is not a number. "Speed\t1048576" gives
                // [1048576].
                List<long> numbers = fields.Skip(1).Select(long.Parse).ToList();
                switch (fields[0]) {
                    case "Speed": Speed = numbers[0]; break;
                    case "DownloadFolderFreeSpace": DownloadFolderFreeSpace = numbers[0]; break;
                    case "DataFolderFreeSpace": DataFolderFreeSpace = numbers[0]; break;
                    case "QueuedFileSize": QueuedFileSize = numbers[0]; break;
                    // Takes the whole list in the order sent; a repeated line replaces the earlier
                    // values.
                    case "SpeedSamples": SpeedSamples = numbers; break;
                }
            }
        }
    }
}
