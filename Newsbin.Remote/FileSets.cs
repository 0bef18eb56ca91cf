namespace Newsbin.Remote {
    /// <summary>
    /// A set made from its item line: id, subject and size split by TAB, then the list's own
    /// field.
    /// </summary>
    public abstract class FileSet {
        public int Id { get; }
        public string Subject { get; }
        public long Size { get; }
        protected readonly string[] Fields;

        protected FileSet(string item) {
            Fields = item.Split('\t');
            Id = int.Parse(Fields[0]);
            Subject = Fields[1];
            Size = long.Parse(Fields[2]);
        }

        public override string ToString() { return Id + ": " + Subject + ", " + Size + " bytes"; }
    }

    /// <summary>
    /// A set of the loaded list.
    /// </summary>
    public class GroupFileSet : FileSet {
        public bool Old { get; }
        public GroupFileSet(string item) : base(item) { Old = Fields[3] == "1"; }
        public override string ToString() { return base.ToString() + (Old ? ", old" : ""); }
    }

    /// <summary>
    /// A set of the downloads list.
    /// </summary>
    public class DownloadFileSet : FileSet {
        public bool Paused { get; }
        public DownloadFileSet(string item) : base(item) { Paused = Fields[3] == "1"; }
        public override string ToString() { return base.ToString() + (Paused ? ", paused" : ""); }
    }

    /// <summary>
    /// A finished file.
    /// </summary>
    public class FilesFileSet : FileSet {
        public string FileName { get; }
        public FilesFileSet(string item) : base(item) { FileName = Fields[3]; }
        public override string ToString() { return base.ToString() + ", " + FileName; }
    }

    /// <summary>
    /// A wish of the wish list.
    /// </summary>
    public class WishFileSet : FileSet {
        public WishFileSet(string item) : base(item) { }
    }
}
