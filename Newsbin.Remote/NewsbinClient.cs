/*
 * Turns method calls into the line protocol over one TCP connection. Connect opens the socket,
 * answers the greeting and sets the stream that every later call writes to and reads from, so it
 * has to run first. Each command method goes through Execute, which formats the line, sends it
 * with any body and returns the reply's text; Run, Count and List turn that text into success, a
 * number, or the item lines that follow. List and DownloadFromFiles also hold the exchange lock
 * around Execute and the data after the reply, so no other thread can send or read in between. An
 * IOException on the wire closes the connection and turns the call into a refusal.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;

namespace Newsbin.Remote {
    /// <summary>
    /// One connection to a Newsbin server, spoken as in PROTOCOL.md. Each command method sends one
    /// line and reads its reply on the calling thread, raising the traffic events there; its Async
    /// twin does the same on a pool thread. A refused command returns false, 0 or an empty list.
    /// </summary>
    public class NewsbinClient {
        readonly string address;
        readonly int port;
        readonly string password;
        /// <summary>
        /// Held while a command and its reply cross the wire, so calls from several threads take
        /// turns.
        /// </summary>
        readonly object exchange = new object();
        /// <summary>
        /// Both are set by Connect; stream is a BufferedStream over the socket, so nothing written
        /// reaches the server until Execute flushes it.
        /// </summary>
        TcpClient tcpClient;
        Stream stream;

        /// <summary>
        /// Raised only after the server accepts the password hash.
        /// </summary>
        public event ClientConnectedEventHandler ClientConnected;
        /// <summary>
        /// Raised by Close and when the socket cannot be opened, so it can come without an earlier
        /// ClientConnected.
        /// </summary>
        public event ClientDisconnectedEventHandler ClientDisconnected;
        public event ClientSentCommandEventHandler ClientSentCommand;
        public event ClientReceivedResponseEventHandler ClientReceivedResponse;
        /// <summary>
        /// Raised once per item line inside List, while the exchange lock is still held.
        /// </summary>
        public event ClientReceivedListItemEventHandler ClientRecievedListItem;

        /// <summary>
        /// Only stores the settings; no connection is made until Connect.
        /// </summary>
        public NewsbinClient(string address, int port, string password) {
            this.address = address;
            this.port = port;
            this.password = password;
        }

        #region Connection
        /// <summary>
        /// Answers the greeting's challenge with the hash of the challenge and the password, so the
        /// password itself never crosses the wire. A refusal closes the connection; a server that
        /// cannot be reached raises ClientDisconnected alone.
        /// </summary>
        public void Connect() {
            try {
                // TcpClient's constructor resolves the address and connects at once, throwing
                // SocketException on failure.
                tcpClient = new TcpClient(address, port);
            } catch (SocketException) {
                // No exception reaches the caller here, and tcpClient is not assigned; this event
                // is the only sign that connecting failed.
                ClientDisconnected?.Invoke(this, new ClientDisconnectedEventArgs());
                return;
            }
            // Buffered so ReadLine's byte-at-a-time reads don't each hit the socket, and so a
            // command line and its body leave together at Flush.
            stream = new BufferedStream(tcpClient.GetStream());
            // The greeting goes through Receive, so ClientReceivedResponse fires for it.
            // Substring(4) drops the status code and its space without checking the code: "200
            // abc" gives "abc".
            string challenge = Receive().Substring(4);
            // Sends the command word and the lowercase hex SHA-256 of the challenge with the
            // password appended directly, with no separator. Any 200 reply counts as accepted.
            if (Execute(null, Command.Password, Hash(challenge + password)) != null)
                ClientConnected?.Invoke(this, new ClientConnectedEventArgs());
            else
                Close();
        }

        public void Disconnect() {
            // Quit goes through Execute like any command, so its reply is read and the traffic
            // events fire before the socket is closed.
            Execute(null, Command.Quit);
            Close();
        }

        /// <summary>
        /// Closing the TcpClient also closes the network stream it owns; tcpClient and stream keep
        /// their references afterwards.
        /// </summary>
        void Close() {
            tcpClient.Close();
            ClientDisconnected?.Invoke(this, new ClientDisconnectedEventArgs());
        }

        /// <summary>
        /// Two lowercase hex digits per byte, so 64 characters for SHA-256's 32 bytes.
        /// </summary>
        static string Hash(string text) {
            using (SHA256 sha256 = SHA256.Create())
                return string.Concat(sha256.ComputeHash(Encoding.UTF8.GetBytes(text)).Select(b => b.ToString("x2")));
        }
        #endregion

        #region Commands
        /// <summary>
        /// GetStatus is a list reply whose items NewsbinStatus reads; a refused call gives no
        /// items, so every number is 0 and SpeedSamples is empty.
        /// </summary>
        public NewsbinStatus GetStatus() { return new NewsbinStatus(List(Command.GetStatus)); }
        /// <summary>
        /// True only when the reply text is exactly "1"; a refusal gives null and so false.
        /// </summary>
        public bool GetBandwidthLimiterState() { return Execute(null, Command.GetBandwidthLimiterState) == "1"; }
        /// <summary>
        /// The set methods send the same command word as the get methods, with the state appended
        /// as 1 or 0. The result is the state in the reply, not whether the call succeeded.
        /// </summary>
        public bool SetBandwidthLimiterState(bool state) { return Execute(null, Command.GetBandwidthLimiterState, state) == "1"; }
        public bool GetPausedState() { return Execute(null, Command.GetPausedState) == "1"; }
        public bool SetPausedState(bool state) { return Execute(null, Command.GetPausedState, state) == "1"; }

        /// <summary>
        /// These return the List that List fills, so all items are read before returning, not when
        /// the result is enumerated.
        /// </summary>
        public IEnumerable<string> ListServers() { return List(Command.ListServers); }
        public IEnumerable<string> ListGogs() { return List(Command.ListGogs); }
        public IEnumerable<string> ListGroups() { return List(Command.ListGroups); }
        /// <summary>
        /// An argument holding spaces is sent unchanged, so it reaches the line as several
        /// space-separated words.
        /// </summary>
        public IEnumerable<string> ListChildren(string gog) { return List(Command.ListChildren, gog); }
        public IEnumerable<string> ListChildrenDetails(string gog) { return List(Command.ListChildrenDetails, gog); }
        public IEnumerable<string> ListFilters() { return List(Command.ListFilters); }

        public bool SetFilterMinSize(long size) { return Run(Command.SetFilterMinSize, size); }
        public bool SetFilterMaxSize(long size) { return Run(Command.SetFilterMaxSize, size); }
        public bool AddGroupFilter(string group) { return Run(Command.AddGroupFilter, group); }
        public bool SetFilterAge(long age) { return Run(Command.SetFilterAge, age); }
        public bool SetTextFilter(string text) { return Run(Command.SetTextFilter, text); }
        public bool HideOld(bool state) { return Run(Command.HideOld, state); }
        public bool EnableFilters(bool state) { return Run(Command.EnableFilters, state); }
        public bool MarkOld(int setId) { return Run(Command.MarkOld, setId); }
        public bool MarkAllOld() { return Run(Command.MarkAllOld); }
        public bool SetFilterProfile(string name) { return Run(Command.SetFilterProfile, name); }
        public bool ClearFilters() { return Run(Command.ClearFilters); }

        public bool SearchLocal(int minAge, int maxAge, string text) { return Run(Command.SearchLocal, minAge, maxAge, text); }
        public bool SearchInternet(int minAge, int maxAge, string text) { return Run(Command.SearchInternet, minAge, maxAge, text); }
        /// <summary>
        /// Returns the number in the 200 reply, or 0 on a refusal, so 0 alone does not tell an
        /// empty result from a refused one.
        /// </summary>
        public long LoadGroup(int minAge, int maxAge) { return Count(Command.LoadGroup, minAge, maxAge); }
        public bool ClearGroup() { return Run(Command.ClearGroup); }
        public bool DeleteFromGroup(int setId) { return Run(Command.DeleteFromGroup, setId); }

        public long GetLoadedCount() { return Count(Command.GetLoadedCount); }
        /// <summary>
        /// Select is lazy: item lines are read under the lock here, but each GroupFileSet is parsed
        /// only when the result is enumerated, and a malformed item throws then.
        /// </summary>
        public IEnumerable<GroupFileSet> ListLoaded(int start, int end) { return List(Command.ListLoaded, start, end).Select(item => new GroupFileSet(item)); }
        public bool SortLoaded(int column, bool ascending) { return Run(Command.SortLoaded, column, ascending); }
        public bool ClearLoaded() { return Run(Command.ClearLoaded); }
        public bool FindLoaded(string text) { return Run(Command.FindLoaded, text); }
        public bool DownloadFromLoaded(int setId) { return Run(Command.DownloadFromLoaded, setId); }
        public bool GetNzbFromLoaded(int start, int end) { return Run(Command.GetNzbFromLoaded, start, end); }

        public long GetDownloadsCount() { return Count(Command.GetDownloadsCount); }
        public bool LockDownloads() { return Run(Command.LockDownloads); }
        public bool UnlockDownloads() { return Run(Command.UnlockDownloads); }
        public IEnumerable<DownloadFileSet> GetDownloadsList(int start, int end) { return List(Command.GetDownloadsList, start, end).Select(item => new DownloadFileSet(item)); }
        public bool SortDownloadsList(int column, bool ascending) { return Run(Command.SortDownloadsList, column, ascending); }
        public bool ClearDownloadList() { return Run(Command.ClearDownloadList); }
        public bool FindInDownloadList(string text) { return Run(Command.FindInDownloadList, text); }
        public bool AssembleDownload(int setId) { return Run(Command.AssembleDownload, setId); }
        public bool DeleteDownload(int setId) { return Run(Command.DeleteDownload, setId); }
        public bool PauseDownload(int setId) { return Run(Command.PauseDownload, setId); }
        public bool ResumeDownload(int setId) { return Run(Command.ResumeDownload, setId); }
        public bool DownloadMoveUp(int setId) { return Run(Command.DownloadMoveUp, setId); }
        public bool DownloadMoveDown(int setId) { return Run(Command.DownloadMoveDown, setId); }
        public bool DownloadMoveTop(int setId) { return Run(Command.DownloadMoveTop, setId); }
        public bool DownloadMoveBottom(int setId) { return Run(Command.DownloadMoveBottom, setId); }

        public long GetFilesCount() { return Count(Command.GetFilesCount); }
        public IEnumerable<FilesFileSet> GetFilesList(int start, int end) { return List(Command.GetFilesList, start, end).Select(item => new FilesFileSet(item)); }

        /// <summary>
        /// Writes the bytes that follow the reply into the local file fileName.
        /// </summary>
        public bool DownloadFromFiles(string fileName, int setId) {
            // Taken here as well as in Execute, where the Monitor lock re-enters on the same
            // thread, so no other thread's command is sent between the reply and the raw bytes
            // after it.
            lock (exchange) {
                // The reply text is the byte count of the body that follows, e.g. "200 25" for 25
                // bytes.
                string size = Execute(null, Command.DownloadFromFiles, setId);
                if (size == null)
                    return false;
                // The body has to be read through the same BufferedStream, since some of its bytes
                // may already sit in the buffer behind the reply line. ReadBytes returns fewer
                // bytes if the stream ends first. No event is raised for these bytes. The reader
                // is left undisposed because disposing a BinaryReader closes its stream.
                File.WriteAllBytes(fileName, new BinaryReader(stream).ReadBytes(int.Parse(size)));
                return true;
            }
        }

        public long GetWishCount() { return Count(Command.GetWishCount); }
        public IEnumerable<WishFileSet> GetWishList(int start, int end) { return List(Command.GetWishList, start, end).Select(item => new WishFileSet(item)); }
        public bool DownloadFromWish(int setId) { return Run(Command.DownloadFromWish, setId); }

        /// <summary>
        /// Sends the local file's bytes under its name without its folder.
        /// </summary>
        public bool UploadNzb(string fileName) {
            // The whole file is read into memory before anything is sent.
            byte[] nzb = File.ReadAllBytes(fileName);
            // For a file at C:\x\a b.nzb of 1234 bytes, the line is the command word, then "1234 a
            // b.nzb", and the 1234 bytes follow it. The body is written inside Execute's lock, so
            // no extra lock is needed.
            return Execute(nzb, Command.UploadNzb, nzb.Length, Path.GetFileName(fileName)) != null;
        }
        #endregion

        #region Async
        /// <summary>
        /// Each wrapper only runs its synchronous twin through Task.Run. Calls still take turns at
        /// the exchange lock, so several started together do not overlap on the wire, and their
        /// order there is whichever thread locks first, not the order they were started.
        /// </summary>
        public Task ConnectAsync() { return Task.Run(() => Connect()); }
        public Task DisconnectAsync() { return Task.Run(() => Disconnect()); }
        public Task<NewsbinStatus> GetStatusAsync() { return Task.Run(() => GetStatus()); }
        public Task<bool> GetBandwidthLimiterStateAsync() { return Task.Run(() => GetBandwidthLimiterState()); }
        public Task<bool> SetBandwidthLimiterStateAsync(bool state) { return Task.Run(() => SetBandwidthLimiterState(state)); }
        public Task<bool> GetPausedStateAsync() { return Task.Run(() => GetPausedState()); }
        public Task<bool> SetPausedStateAsync(bool state) { return Task.Run(() => SetPausedState(state)); }
        public Task<IEnumerable<string>> ListServersAsync() { return Task.Run(() => ListServers()); }
        public Task<IEnumerable<string>> ListGogsAsync() { return Task.Run(() => ListGogs()); }
        public Task<IEnumerable<string>> ListGroupsAsync() { return Task.Run(() => ListGroups()); }
        public Task<IEnumerable<string>> ListChildrenAsync(string gog) { return Task.Run(() => ListChildren(gog)); }
        public Task<IEnumerable<string>> ListChildrenDetailsAsync(string gog) { return Task.Run(() => ListChildrenDetails(gog)); }
        public Task<IEnumerable<string>> ListFiltersAsync() { return Task.Run(() => ListFilters()); }
        public Task<bool> SetFilterMinSizeAsync(long size) { return Task.Run(() => SetFilterMinSize(size)); }
        public Task<bool> SetFilterMaxSizeAsync(long size) { return Task.Run(() => SetFilterMaxSize(size)); }
        public Task<bool> AddGroupFilterAsync(string group) { return Task.Run(() => AddGroupFilter(group)); }
        public Task<bool> SetFilterAgeAsync(long age) { return Task.Run(() => SetFilterAge(age)); }
        public Task<bool> SetTextFilterAsync(string text) { return Task.Run(() => SetTextFilter(text)); }
        public Task<bool> HideOldAsync(bool state) { return Task.Run(() => HideOld(state)); }
        public Task<bool> EnableFiltersAsync(bool state) { return Task.Run(() => EnableFilters(state)); }
        public Task<bool> MarkOldAsync(int setId) { return Task.Run(() => MarkOld(setId)); }
        public Task<bool> MarkAllOldAsync() { return Task.Run(() => MarkAllOld()); }
        public Task<bool> SetFilterProfileAsync(string name) { return Task.Run(() => SetFilterProfile(name)); }
        public Task<bool> ClearFiltersAsync() { return Task.Run(() => ClearFilters()); }
        public Task<bool> SearchLocalAsync(int minAge, int maxAge, string text) { return Task.Run(() => SearchLocal(minAge, maxAge, text)); }
        public Task<bool> SearchInternetAsync(int minAge, int maxAge, string text) { return Task.Run(() => SearchInternet(minAge, maxAge, text)); }
        public Task<long> LoadGroupAsync(int minAge, int maxAge) { return Task.Run(() => LoadGroup(minAge, maxAge)); }
        public Task<bool> ClearGroupAsync() { return Task.Run(() => ClearGroup()); }
        public Task<bool> DeleteFromGroupAsync(int setId) { return Task.Run(() => DeleteFromGroup(setId)); }
        public Task<long> GetLoadedCountAsync() { return Task.Run(() => GetLoadedCount()); }
        public Task<IEnumerable<GroupFileSet>> ListLoadedAsync(int start, int end) { return Task.Run(() => ListLoaded(start, end)); }
        public Task<bool> SortLoadedAsync(int column, bool ascending) { return Task.Run(() => SortLoaded(column, ascending)); }
        public Task<bool> ClearLoadedAsync() { return Task.Run(() => ClearLoaded()); }
        public Task<bool> FindLoadedAsync(string text) { return Task.Run(() => FindLoaded(text)); }
        public Task<bool> DownloadFromLoadedAsync(int setId) { return Task.Run(() => DownloadFromLoaded(setId)); }
        public Task<bool> GetNzbFromLoadedAsync(int start, int end) { return Task.Run(() => GetNzbFromLoaded(start, end)); }
        public Task<long> GetDownloadsCountAsync() { return Task.Run(() => GetDownloadsCount()); }
        public Task<bool> LockDownloadsAsync() { return Task.Run(() => LockDownloads()); }
        public Task<bool> UnlockDownloadsAsync() { return Task.Run(() => UnlockDownloads()); }
        public Task<IEnumerable<DownloadFileSet>> GetDownloadsListAsync(int start, int end) { return Task.Run(() => GetDownloadsList(start, end)); }
        public Task<bool> SortDownloadsListAsync(int column, bool ascending) { return Task.Run(() => SortDownloadsList(column, ascending)); }
        public Task<bool> ClearDownloadListAsync() { return Task.Run(() => ClearDownloadList()); }
        public Task<bool> FindInDownloadListAsync(string text) { return Task.Run(() => FindInDownloadList(text)); }
        public Task<bool> AssembleDownloadAsync(int setId) { return Task.Run(() => AssembleDownload(setId)); }
        public Task<bool> DeleteDownloadAsync(int setId) { return Task.Run(() => DeleteDownload(setId)); }
        public Task<bool> PauseDownloadAsync(int setId) { return Task.Run(() => PauseDownload(setId)); }
        public Task<bool> ResumeDownloadAsync(int setId) { return Task.Run(() => ResumeDownload(setId)); }
        public Task<bool> DownloadMoveUpAsync(int setId) { return Task.Run(() => DownloadMoveUp(setId)); }
        public Task<bool> DownloadMoveDownAsync(int setId) { return Task.Run(() => DownloadMoveDown(setId)); }
        public Task<bool> DownloadMoveTopAsync(int setId) { return Task.Run(() => DownloadMoveTop(setId)); }
        public Task<bool> DownloadMoveBottomAsync(int setId) { return Task.Run(() => DownloadMoveBottom(setId)); }
        public Task<long> GetFilesCountAsync() { return Task.Run(() => GetFilesCount()); }
        public Task<IEnumerable<FilesFileSet>> GetFilesListAsync(int start, int end) { return Task.Run(() => GetFilesList(start, end)); }
        public Task<bool> DownloadFromFilesAsync(string fileName, int setId) { return Task.Run(() => DownloadFromFiles(fileName, setId)); }
        public Task<long> GetWishCountAsync() { return Task.Run(() => GetWishCount()); }
        public Task<IEnumerable<WishFileSet>> GetWishListAsync(int start, int end) { return Task.Run(() => GetWishList(start, end)); }
        public Task<bool> DownloadFromWishAsync(int setId) { return Task.Run(() => DownloadFromWish(setId)); }
        public Task<bool> UploadNzbAsync(string fileName) { return Task.Run(() => UploadNzb(fileName)); }
        #endregion

        #region Wire
        /// <summary>
        /// Any 200 reply counts as success, whatever its text.
        /// </summary>
        bool Run(Command command, params object[] arguments) { return Execute(null, command, arguments) != null; }

        /// <summary>
        /// "200 42" gives 42 and a refusal gives 0. A 200 reply whose text is not a number makes
        /// long.Parse throw FormatException.
        /// </summary>
        long Count(Command command, params object[] arguments) {
            string reply = Execute(null, command, arguments);
            return reply == null ? 0 : long.Parse(reply);
        }

        /// <summary>
        /// Reads the items that follow a list reply; a refused list has none.
        /// </summary>
        List<string> List(Command command, params object[] arguments) {
            // Held across the reply and all its item lines, so another thread's ReadLine cannot
            // take items belonging to this list.
            lock (exchange) {
                string reply = Execute(null, command, arguments);
                List<string> items = new List<string>();
                // Counts down from the number in the reply, reading one line per item: "200 3"
                // reads three more lines, and a refusal reads none.
                for (long i = reply == null ? 0 : long.Parse(reply); i > 0; i--) {
                    items.Add(ReadLine());
                    ClientRecievedListItem?.Invoke(this, new ClientReceivedListItemEventArgs(items.Last()));
                }
                return items;
            }
        }

        /// <summary>
        /// Sends the command word and its arguments, booleans as 1 or 0, then body when there is
        /// one, and reads the reply. Returns the reply's text after "200 ", or null when refused or
        /// when the server has gone, which also closes the connection.
        /// </summary>
        string Execute(byte[] body, Command command, params object[] arguments) {
            // Built before the lock is taken. Each argument becomes its ToString text, except
            // bools, which become 1 or 0: SortLoaded(2, true) gives the command word followed by
            // "2 1". A null argument throws NullReferenceException before anything is sent.
            string line = string.Join(" ", new object[] { command }.Concat(arguments).Select(a => a is bool ? ((bool)a ? "1" : "0") : a.ToString()));
            lock (exchange) {
                try {
                    byte[] bytes = Encoding.UTF8.GetBytes(line + "\r\n");
                    stream.Write(bytes, 0, bytes.Length);
                    // The body follows the line's CRLF directly. Its only length marker is
                    // whatever the caller put among the arguments, as UploadNzb does.
                    if (body != null)
                        stream.Write(body, 0, body.Length);
                    // Nothing reaches the socket before this Flush, and ClientSentCommand is
                    // raised only after it.
                    stream.Flush();
                    ClientSentCommand?.Invoke(this, new ClientSentCommandEventArgs(line));
                    string response = Receive();
                    // "200 OK" gives "OK"; "404 No set 7", or a bare "200", gives null.
                    return response.StartsWith("200 ") ? response.Substring(4) : null;
                } catch (IOException) {
                    Close();
                    return null;
                }
            }
        }

        /// <summary>
        /// Status lines go through here so ClientReceivedResponse fires for them; List's item lines
        /// and the DownloadFromFiles body are read without it.
        /// </summary>
        string Receive() {
            string response = ReadLine();
            ClientReceivedResponse?.Invoke(this, new ClientReceivedResponseEventArgs(response));
            return response;
        }

        /// <summary>
        /// Decodes the whole line at once after reaching LF, so a multi-byte UTF-8 character is
        /// never split. A trailing CR is dropped, and a lone LF also ends a line.
        /// </summary>
        string ReadLine() {
            List<byte> bytes = new List<byte>();
            for (int b = stream.ReadByte(); b != '\n'; b = stream.ReadByte()) {
                // ReadByte gives -1 at end of stream; this turns it into the IOException that
                // Execute treats as the server being gone.
                if (b < 0)
                    throw new IOException("The server closed the connection");
                bytes.Add((byte)b);
            }
            return Encoding.UTF8.GetString(bytes.ToArray()).TrimEnd('\r');
        }
        #endregion
    }
}
