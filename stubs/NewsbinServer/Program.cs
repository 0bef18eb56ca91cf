// A stand-in for the Newsbin server, a whole host program that is not rebuilt here. It speaks
// shared/PROTOCOL.md as the server over a little sample data held in memory, so that the client
// library and the window run for real: each answer is computed from what the client sent.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

namespace NewsbinServer {
    public static class Program {
        /// <summary>
        /// mono NewsbinServer.exe &lt;port&gt; &lt;password&gt;; runs until stopped.
        /// </summary>
        static void Main(string[] args) {
            Console.WriteLine("Stand-in Newsbin server listening on 127.0.0.1:" + Start(int.Parse(args[0]), args[1]));
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>
        /// Listens on 127.0.0.1 (port 0 takes a free one) and serves one client at a time on a
        /// background thread, over new sample data. Returns the port.
        /// </summary>
        public static int Start(int port, string password) {
            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Server server = new Server(password);
            new Thread(() => { while (true) server.Serve(listener.AcceptTcpClient()); }) { IsBackground = true }.Start();
            return ((IPEndPoint)listener.LocalEndpoint).Port;
        }
    }

    class Set {
        public int Id, Age;
        public string Group, Subject, Name;
        public long Size;
        public bool Old, Paused;
        public byte[] Content;
        public Set Copy() { return (Set)MemberwiseClone(); }
    }

    class Server {
        readonly string password;
        readonly List<string> servers = new List<string> { "news.local", "backup.local", "fill.local" };
        readonly Dictionary<string, List<string>> gogs = new Dictionary<string, List<string>> {
            ["Linux"] = new List<string> { "alt.binaries.linux", "comp.os.linux.misc" },
            ["Media"] = new List<string> { "alt.binaries.pictures", "alt.binaries.sounds", "alt.binaries.movies" }
        };
        /// <summary>
        /// Each profile's minimum size, maximum size and age; 0 is no limit.
        /// </summary>
        readonly Dictionary<string, long[]> profiles = new Dictionary<string, long[]> {
            ["Large"] = new long[] { 100000000, 0, 0 },
            ["Recent"] = new long[] { 0, 0, 30 }
        };
        readonly List<Set> sets = new List<Set>(), downloads = new List<Set>(), files = new List<Set>(), wishes = new List<Set>();
        List<Set> loaded = new List<Set>();
        readonly List<long> speedSamples = new List<long>();
        readonly List<string> filterGroups = new List<string>();
        long minSize, maxSize, maxAge;
        string text = "";
        bool hideOld, filtersEnabled, limiter, paused, locked;
        int nextId = 1;
        Stream stream;
        string[] words;

        public Server(string password) {
            this.password = password;
            foreach (var (group, subject, size, age) in new[] {
                ("alt.binaries.linux", "debian 12 netinst iso", 650000000L, 3), ("alt.binaries.linux", "ubuntu desktop iso", 5800000000L, 40),
                ("alt.binaries.linux", "linux kernel sources", 140000000L, 90), ("comp.os.linux.misc", "linux howto collection", 2000000L, 10),
                ("comp.os.linux.misc", "shell scripts archive", 500000L, 200), ("alt.binaries.pictures", "mountain photos", 80000000L, 5),
                ("alt.binaries.pictures", "city at night photos", 120000000L, 25), ("alt.binaries.sounds", "field recordings", 300000000L, 2),
                ("alt.binaries.movies", "nature documentary", 4000000000L, 60) })
                sets.Add(new Set { Id = nextId++, Group = group, Subject = subject, Size = size, Age = age });
            foreach (var (name, content) in new[] { ("readme.txt", "The first finished file.\n"), ("notes.nfo", "The second one,\nin two lines.\n") })
                files.Add(new Set { Id = nextId++, Subject = name, Name = name, Content = Encoding.UTF8.GetBytes(content), Size = Encoding.UTF8.GetByteCount(content) });
            foreach (var (subject, size) in new[] { ("fedora workstation iso", 2100000000L), ("old radio shows", 900000000L) })
                wishes.Add(new Set { Id = nextId++, Subject = subject, Size = size });
        }

        /// <summary>
        /// Greets with a new challenge, checks the password hash, then answers commands until Quit
        /// or the client goes.
        /// </summary>
        public void Serve(TcpClient client) {
            using (client) {
                try {
                    stream = new BufferedStream(client.GetStream());
                    string challenge = Guid.NewGuid().ToString("N");
                    Send("200 " + challenge);
                    if (ReadLine() != "Password " + Hash(challenge + password)) {
                        Send("401 Wrong password");
                        return;
                    }
                    Send("200 Welcome");
                    for (words = ReadLine().Split(' '); words[0] != "Quit"; words = ReadLine().Split(' ')) {
                        try {
                            Execute();
                        } catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException) {
                            Send("400 Missing or bad argument");
                        }
                    }
                    Send("200 Bye");
                } catch (IOException) {
                }
            }
        }

        /// <summary>
        /// Answers the command in words; arguments are read before anything is sent, so a missing
        /// one is refused whole.
        /// </summary>
        void Execute() {
            List<string> groups;
            Set set;
            switch (words[0]) {
                case "GetStatus":
                    long speed = paused || downloads.Count == 0 ? 0 : limiter ? 102400 : 1048576;
                    speedSamples.Add(speed);
                    if (speedSamples.Count > 10)
                        speedSamples.RemoveAt(0);
                    long free = new DriveInfo(Path.GetPathRoot(Path.GetTempPath())).AvailableFreeSpace;
                    List(new[] { "Speed\t" + speed, "DownloadFolderFreeSpace\t" + free, "DataFolderFreeSpace\t" + free,
                        "QueuedFileSize\t" + downloads.Sum(s => s.Size), "SpeedSamples\t" + string.Join("\t", speedSamples) });
                    break;
                case "GetBandwidthLimiterState":
                    limiter = words.Length > 1 ? Bool(1) : limiter;
                    Ok(limiter ? 1 : 0);
                    break;
                case "GetPausedState":
                    paused = words.Length > 1 ? Bool(1) : paused;
                    Ok(paused ? 1 : 0);
                    break;
                case "ListServers": List(servers); break;
                case "ListGogs": List(gogs.Keys); break;
                case "ListGroups": List(gogs.Values.SelectMany(g => g)); break;
                case "ListChildren":
                case "ListChildrenDetails":
                    if (!gogs.TryGetValue(Rest(1), out groups))
                        Send("404 No gog " + Rest(1));
                    else
                        List(words[0] == "ListChildren" ? groups : groups.Select(g => g + "\t" + sets.Count(s => s.Group == g)));
                    break;
                case "ListFilters": List(profiles.Keys); break;
                case "SetFilterMinSize": minSize = Long(1); Ok("OK"); break;
                case "SetFilterMaxSize": maxSize = Long(1); Ok("OK"); break;
                case "SetFilterAge": maxAge = Long(1); Ok("OK"); break;
                case "AddGroupFilter":
                    if (!gogs.Values.Any(g => g.Contains(Rest(1))))
                        Send("404 No group " + Rest(1));
                    else {
                        filterGroups.Add(Rest(1));
                        Ok("OK");
                    }
                    break;
                case "SetTextFilter": text = Rest(1); Ok("OK"); break;
                case "HideOld": hideOld = Bool(1); Ok("OK"); break;
                case "EnableFilters": filtersEnabled = Bool(1); Ok("OK"); break;
                case "SetFilterProfile":
                    long[] profile;
                    if (!profiles.TryGetValue(Rest(1), out profile))
                        Send("404 No filter " + Rest(1));
                    else {
                        minSize = profile[0];
                        maxSize = profile[1];
                        maxAge = profile[2];
                        Ok("OK");
                    }
                    break;
                case "ClearFilters":
                    minSize = maxSize = maxAge = 0;
                    text = "";
                    hideOld = false;
                    filterGroups.Clear();
                    Ok("OK");
                    break;
                case "MarkOld": Change(Find(loaded), s => s.Old = true); break;
                case "MarkAllOld": loaded.ForEach(s => s.Old = true); Ok("OK"); break;
                case "LoadGroup": Load(""); break;
                case "SearchLocal":
                case "SearchInternet": Load(Rest(3)); break;
                case "ClearGroup":
                    sets.RemoveAll(InGroups);
                    loaded.RemoveAll(InGroups);
                    Ok("OK");
                    break;
                case "DeleteFromGroup": Change(Find(sets), s => { sets.Remove(s); loaded.Remove(s); }); break;
                case "GetLoadedCount": Ok(loaded.Count); break;
                case "ListLoaded": List(Range(loaded).Select(s => Item(s, s.Old ? "1" : "0"))); break;
                case "SortLoaded": Sort(loaded); break;
                case "ClearLoaded": loaded.Clear(); Ok("OK"); break;
                case "FindLoaded": FindText(loaded); break;
                case "DownloadFromLoaded":
                    set = Find(loaded);
                    if (Unlocked())
                        Change(set, s => downloads.Add(s.Copy()));
                    break;
                case "GetNzbFromLoaded": Ok(Range(loaded).Count()); break;
                case "GetDownloadsCount": Ok(downloads.Count); break;
                case "LockDownloads": locked = true; Ok("OK"); break;
                case "UnlockDownloads": locked = false; Ok("OK"); break;
                case "GetDownloadsList": List(Range(downloads).Select(s => Item(s, s.Paused ? "1" : "0"))); break;
                case "SortDownloadsList":
                    if (Unlocked())
                        Sort(downloads);
                    break;
                case "ClearDownloadList":
                    if (Unlocked()) {
                        downloads.Clear();
                        Ok("OK");
                    }
                    break;
                case "FindInDownloadList": FindText(downloads); break;
                case "AssembleDownload":
                case "DeleteDownload":
                case "PauseDownload":
                case "ResumeDownload":
                case "DownloadMoveUp":
                case "DownloadMoveDown":
                case "DownloadMoveTop":
                case "DownloadMoveBottom":
                    set = Find(downloads);
                    if (Unlocked())
                        Change(set, ChangeDownload);
                    break;
                case "GetFilesCount": Ok(files.Count); break;
                case "GetFilesList": List(Range(files).Select(s => Item(s, s.Name))); break;
                case "DownloadFromFiles":
                    set = Find(files);
                    if (Found(set)) {
                        Ok(set.Content.Length);
                        stream.Write(set.Content, 0, set.Content.Length);
                        stream.Flush();
                    }
                    break;
                case "GetWishCount": Ok(wishes.Count); break;
                case "GetWishList": List(Range(wishes).Select(s => Item(s))); break;
                case "DownloadFromWish":
                    set = Find(wishes);
                    if (Unlocked())
                        Change(set, s => { wishes.Remove(s); downloads.Add(s); });
                    break;
                case "UploadNzb":
                    int size = Int(1);
                    string name = Rest(2);
                    new BinaryReader(stream).ReadBytes(size);
                    if (Unlocked()) {
                        downloads.Add(new Set { Id = nextId++, Subject = name, Size = size });
                        Ok("Received " + name);
                    }
                    break;
                default:
                    Send("400 Unknown command");
                    break;
            }
        }

        /// <summary>
        /// Moves or changes a set of the downloads list as the command word says.
        /// </summary>
        void ChangeDownload(Set set) {
            int index = downloads.IndexOf(set);
            downloads.Remove(set);
            switch (words[0]) {
                case "AssembleDownload":
                    set.Name = set.Subject + ".bin";
                    set.Content = Encoding.UTF8.GetBytes("Assembled from " + set.Subject + "\n");
                    set.Size = set.Content.Length;
                    files.Add(set);
                    break;
                case "PauseDownload":
                case "ResumeDownload":
                    set.Paused = words[0] == "PauseDownload";
                    downloads.Insert(index, set);
                    break;
                case "DownloadMoveUp": downloads.Insert(Math.Max(index - 1, 0), set); break;
                case "DownloadMoveDown": downloads.Insert(Math.Min(index + 1, downloads.Count), set); break;
                case "DownloadMoveTop": downloads.Insert(0, set); break;
                case "DownloadMoveBottom": downloads.Add(set); break;
            }
        }

        /// <summary>
        /// Fills the loaded list with the sets of the filter's groups (all groups when none is
        /// added) that pass the filter, lie between the two ages and hold the text.
        /// </summary>
        void Load(string search) {
            int low = Math.Min(Int(1), Int(2)), high = Math.Max(Int(1), Int(2));
            loaded = sets.Where(s => InGroups(s) && Passes(s) && s.Age >= low && s.Age <= high && Holds(s.Subject, search)).ToList();
            Ok(loaded.Count);
        }

        bool InGroups(Set set) { return filterGroups.Count == 0 || filterGroups.Contains(set.Group); }

        bool Passes(Set set) {
            return !filtersEnabled || (set.Size >= minSize && (maxSize == 0 || set.Size <= maxSize)
                && (maxAge == 0 || set.Age <= maxAge) && Holds(set.Subject, text) && !(hideOld && set.Old));
        }

        static bool Holds(string subject, string search) { return subject.IndexOf(search, StringComparison.OrdinalIgnoreCase) >= 0; }

        /// <summary>
        /// Column 0 is the id, 1 the subject, 2 the size.
        /// </summary>
        void Sort(List<Set> list) {
            int column = Int(1), order = Bool(2) ? 1 : -1;
            if (column < 0 || column > 2) {
                Send("400 No column " + column);
                return;
            }
            list.Sort((a, b) => order * (column == 0 ? a.Id.CompareTo(b.Id) : column == 1 ? string.Compare(a.Subject, b.Subject) : a.Size.CompareTo(b.Size)));
            Ok("OK");
        }

        void FindText(List<Set> list) {
            int index = list.FindIndex(s => Holds(s.Subject, Rest(1)));
            if (index < 0)
                Send("404 No set holds " + Rest(1));
            else
                Ok(index);
        }

        Set Find(List<Set> list) { int id = Int(1); return list.Find(s => s.Id == id); }

        /// <summary>
        /// Applies change to the set, or refuses when the id named none.
        /// </summary>
        void Change(Set set, Action<Set> change) {
            if (Found(set)) {
                change(set);
                Ok("OK");
            }
        }

        bool Found(Set set) {
            if (set == null)
                Send("404 No set " + words[1]);
            return set != null;
        }

        bool Unlocked() {
            if (locked)
                Send("409 Downloads are locked");
            return !locked;
        }

        IEnumerable<Set> Range(List<Set> list) { int from = Int(1), to = Int(2); return list.Skip(from).Take(to - from + 1).ToList(); }

        static string Item(Set set, params string[] more) { return string.Join("\t", new[] { set.Id.ToString(), set.Subject, set.Size.ToString() }.Concat(more)); }

        int Int(int index) { return int.Parse(words[index]); }
        long Long(int index) { return long.Parse(words[index]); }
        bool Bool(int index) { return words[index] == "1"; }
        /// <summary>
        /// The last argument runs to the end of the line.
        /// </summary>
        string Rest(int index) { return words[index] + string.Concat(words.Skip(index + 1).Select(w => " " + w)); }

        void Ok(object reply) { Send("200 " + reply); }

        void List(IEnumerable<string> items) {
            List<string> lines = items.ToList();
            Ok(lines.Count);
            lines.ForEach(Send);
        }

        static string Hash(string text) {
            using (SHA256 sha256 = SHA256.Create())
                return string.Concat(sha256.ComputeHash(Encoding.UTF8.GetBytes(text)).Select(b => b.ToString("x2")));
        }

        void Send(string line) {
            byte[] bytes = Encoding.UTF8.GetBytes(line + "\r\n");
            stream.Write(bytes, 0, bytes.Length);
            stream.Flush();
        }

        string ReadLine() {
            List<byte> bytes = new List<byte>();
            for (int b = stream.ReadByte(); b != '\n'; b = stream.ReadByte()) {
                if (b < 0)
                    throw new IOException("The client went");
                bytes.Add((byte)b);
            }
            return Encoding.UTF8.GetString(bytes.ToArray()).TrimEnd('\r');
        }
    }
}
