/*
 * Drives the client window through its named controls against a server started on a fresh port
 * with password "secret". The constructor installs a synchronization context, so awaited work in
 * the window is posted back to the test thread. It then shows a new Main, and each test starts
 * from an unconnected window. Connect fills the address boxes and clicks connect. Run selects a
 * command, fills the argument boxes, clicks execute and returns the response list. Tests then
 * check the response list, the log list and button states. Parallel runs are disabled, so only one
 * window and one installed context exist at a time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using Newsbin.Remote.TestClient;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Newsbin.Remote.Tests {
    /// <summary>
    /// Each test shows the real window and clicks it against a new stand-in server.
    /// </summary>
    public class WindowTests : IDisposable {
        /// <summary>
        /// The port returned by the server start; Connect types it in when no other port is given.
        /// </summary>
        readonly int port = NewsbinServer.Program.Start(0, "secret");
        readonly Main window;
        /// <summary>
        /// Collects exceptions from posted callbacks, so a test can assert that none were thrown.
        /// </summary>
        readonly Context context = new Context();

        /// <summary>
        /// Posts to the window's thread as Application.Run's context does, and keeps what an async
        /// void handler throws there.
        /// </summary>
        class Context : SynchronizationContext {
            /// <summary>
            /// The real posting is handed to the forms context; this class only wraps each
            /// callback.
            /// </summary>
            readonly WindowsFormsSynchronizationContext window = new WindowsFormsSynchronizationContext();
            public readonly List<Exception> Errors = new List<Exception>();

            public override void Post(SendOrPostCallback callback, object state) {
                // The catch runs on the window thread when the callback runs, so Errors fills only
                // once messages are pumped, for example by Application.DoEvents.
                window.Post(s => { try { callback(s); } catch (Exception e) { Errors.Add(e); } }, state);
            }
        }

        /// <summary>
        /// The context must be set before Main is created, because awaits inside the window capture
        /// the current context.
        /// </summary>
        public WindowTests() {
            // So that awaits in the window come back to its thread.
            SynchronizationContext.SetSynchronizationContext(context);
            window = new Main();
            window.Show();
            // With this unchecked, commands complete within the click, so Run can read lbResponse
            // right after PerformClick. RunsACommandOffTheWindowThread checks it and has to poll
            // instead.
            Find<CheckBox>("cbUseAsync").Checked = false;
        }

        public void Dispose() { window.Close(); }

        /// <summary>
        /// Searches nested containers too and takes the first match; a missing name throws rather
        /// than returning null.
        /// </summary>
        T Find<T>(string name) where T : Control { return (T)window.Controls.Find(name, true)[0]; }

        /// <summary>
        /// Casts every item to string, so these lists are expected to hold only strings.
        /// </summary>
        List<string> Items(string name) { return Find<ListBox>(name).Items.Cast<string>().ToList(); }

        void Connect(string password = "secret", string port = null) {
            Find<TextBox>("m_IPAddress").Text = "127.0.0.1";
            Find<TextBox>("m_Port").Text = port ?? this.port.ToString();
            Find<TextBox>("m_Password").Text = password;
            Find<Button>("bConnect").PerformClick();
        }

        /// <summary>
        /// All three argument boxes are rewritten, and unused ones are blanked, so values from an
        /// earlier call are not sent again.
        /// </summary>
        List<string> Run(string command, params string[] arguments) {
            Find<ListBox>("lbCommands").SelectedItem = command;
            for (int i = 0; i < 3; i++)
                Find<TextBox>("tbArgument" + (i + 1)).Text = i < arguments.Length ? arguments[i] : "";
            Find<Button>("bExuteCommand").PerformClick();
            return Items("lbResponse");
        }

        [Fact]
        public void ListsCommandsAndRestoresTheSavedConnection() {
            // The command list shows every Command name except None, Password and Quit, in enum
            // order.
            Assert.Equal(Enum.GetNames(typeof(Command)).Except(new[] { "None", "Password", "Quit" }), Items("lbCommands"));
            Connect();
            // A second window, opened after the first has connected, shows the same address, port
            // and password.
            using (Main next = new Main()) {
                next.Show();
                Assert.Equal(new[] { "127.0.0.1", port.ToString(), "secret" }, new[] { "m_IPAddress", "m_Port", "m_Password" }.Select(name => next.Controls.Find(name, true)[0].Text));
            }
        }

        [Fact]
        public void ConnectsWithTheHashNotThePassword() {
            Connect();
            Assert.Contains("Client connected", Items("lbLog"));
            // No log line holds the password text itself.
            Assert.DoesNotContain(Items("lbLog"), line => line.Contains("secret"));
            Assert.True(Find<Button>("bExuteCommand").Enabled);
            // Clicks execute with no command chosen. DoEvents then runs any posted continuations,
            // so an exception from the async handler would land in Errors.
            Find<Button>("bExuteCommand").PerformClick();
            Application.DoEvents();
            Assert.Empty(context.Errors);
        }

        [Fact]
        public void RefusedConnectionsDisconnect() {
            // A non-numeric port is rejected with a single log line.
            Connect(port: "abc");
            Assert.Equal(new[] { "Port is not a number: abc" }, Items("lbLog"));
            // Starting and then stopping a listener on port 0 yields a port number with nothing
            // listening on it.
            TcpListener closed = new TcpListener(IPAddress.Loopback, 0);
            closed.Start();
            closed.Stop();
            Connect(port: ((IPEndPoint)closed.LocalEndpoint).Port.ToString());
            Assert.Equal("Client disconnected", Items("lbLog").Last());
            // The wrong password gets a 401 reply, and the client ends disconnected with only
            // connect available.
            Connect("wrong");
            Assert.Contains(Items("lbLog"), line => line.EndsWith("401 Wrong password"));
            Assert.Equal("Client disconnected", Items("lbLog").Last());
            Assert.True(Find<Button>("bConnect").Enabled);
            Assert.False(Find<Button>("bExuteCommand").Enabled);
        }

        [Fact]
        public void Disconnects() {
            Connect();
            Find<Button>("bDisconnect").PerformClick();
            Assert.Contains(Items("lbLog"), line => line.EndsWith(") Quit"));
            Assert.Equal("Client disconnected", Items("lbLog").Last());
            Assert.True(Find<Button>("bConnect").Enabled);

            // A server that hangs up after the welcome.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            // Sends a 200 line, reads one line from the client, sends a welcome and closes. The
            // connection succeeds, but the next command finds the socket gone.
            new Thread(() => {
                using (TcpClient server = listener.AcceptTcpClient()) {
                    StreamWriter writer = new StreamWriter(server.GetStream()) { AutoFlush = true };
                    writer.Write("200 x\r\n");
                    new StreamReader(server.GetStream()).ReadLine();
                    writer.Write("200 Welcome\r\n");
                }
            }).Start();
            Connect(port: ((IPEndPoint)listener.LocalEndpoint).Port.ToString());
            // The failed command must leave the window disconnected and ready to connect again.
            Run("GetStatus");
            Assert.Equal("Client disconnected", Items("lbLog").Last());
            Assert.True(Find<Button>("bConnect").Enabled);
        }

        [Fact]
        public void ShowsTheStatus() {
            Connect();
            // Nothing is queued before the wish download.
            Assert.Contains("QueuedFileSize: 0", Run("GetStatus"));
            Run("DownloadFromWish", "12");
            List<string> status = Run("GetStatus");
            // 2100000000 is the size of wish item 12, as WorksTheWishList lists it.
            Assert.Contains("QueuedFileSize: 2100000000", status);
            Assert.Contains("Speed: 1048576", status);
            // Lines after the fourth are speed samples, each printed as " index: value".
            Assert.Equal(new[] { " 0: 0", " 1: 1048576" }, status.Skip(4));
            // The first line's second word is a number greater than zero.
            Assert.True(long.Parse(status[0].Split(' ')[1]) > 0);
        }

        [Fact]
        public void ReadsAndSetsTheStates() {
            Connect();
            // With no argument the state is only read; an argument of 1 or 0 sets it, and the
            // reply is the new value.
            Assert.Equal(new[] { "False" }, Run("GetPausedState"));
            Assert.Equal(new[] { "True" }, Run("GetPausedState", "1"));
            Assert.Equal(new[] { "True" }, Run("GetPausedState"));
            Assert.Equal(new[] { "True" }, Run("GetBandwidthLimiterState", "1"));
            Assert.Equal(new[] { "False" }, Run("GetBandwidthLimiterState", "0"));
        }

        [Fact]
        public void BrowsesServersAndGroups() {
            Connect();
            Assert.Equal(3, Run("ListServers").Count);
            Assert.Equal(new[] { "Linux", "Media" }, Run("ListGogs"));
            Assert.Equal(5, Run("ListGroups").Count);
            Assert.Equal(new[] { "alt.binaries.linux", "comp.os.linux.misc" }, Run("ListChildren", "Linux"));
            Assert.Equal("alt.binaries.pictures\t2", Run("ListChildrenDetails", "Media")[0]);
            Assert.Equal(new[] { "Large", "Recent" }, Run("ListFilters"));
            Assert.Empty(Run("ListChildren", "Nope"));
            Assert.EndsWith("404 No gog Nope", Items("lbLog").Last());
        }

        [Fact]
        public void FiltersChangeWhatLoadGroupLoads() {
            Connect();
            Assert.Equal(new[] { "9" }, Run("LoadGroup", "0", "1000"));
            Run("SetFilterMinSize", "100000000");
            // A minimum size alone changes nothing until filters are enabled; then 9 drops to 6.
            Assert.Equal(new[] { "9" }, Run("LoadGroup", "0", "1000"));
            Run("EnableFilters", "1");
            Assert.Equal(new[] { "6" }, Run("LoadGroup", "0", "1000"));
            Run("AddGroupFilter", "alt.binaries.linux");
            // A range of "0" to "50" with the group filter gives 2.
            Assert.Equal(new[] { "2" }, Run("LoadGroup", "0", "50"));
            Run("SetTextFilter", "debian");
            Assert.Equal(new[] { "1" }, Run("LoadGroup", "0", "1000"));
            // After ClearFilters, the Recent profile alone leaves 5 of the 9.
            Run("ClearFilters");
            Run("SetFilterProfile", "Recent");
            Assert.Equal(new[] { "5" }, Run("LoadGroup", "0", "1000"));
        }

        [Fact]
        public void SearchesFillTheLoadedList() {
            Connect();
            Run("SearchLocal", "0", "1000", "iso");
            Assert.Equal(new[] { "2" }, Run("GetLoadedCount"));
            Run("SearchInternet", "30", "0", "photos");
            // The internet search replaces the two local hits, so only items 6 and 7 remain
            // loaded.
            Assert.Equal(new[] { "6: mountain photos, 80000000 bytes", "7: city at night photos, 120000000 bytes" }, Run("ListLoaded", "0", "9"));
        }

        [Fact]
        public void WorksTheLoadedList() {
            Connect();
            Run("LoadGroup", "0", "1000");
            Run("SortLoaded", "2", "0");
            Run("MarkOld", "2");
            // A range of "0" to "0" yields one line: item 2, now marked old.
            Assert.Equal(new[] { "2: ubuntu desktop iso, 5800000000 bytes, old" }, Run("ListLoaded", "0", "0"));
            Run("HideOld", "1");
            Run("EnableFilters", "1");
            // With old items hidden and filters on, the one marked item drops out, leaving 8 of 9.
            Assert.Equal(new[] { "8" }, Run("LoadGroup", "0", "1000"));
            Run("DownloadFromLoaded", "3");
            Assert.Equal(new[] { "1" }, Run("GetDownloadsCount"));
            Run("ClearLoaded");
            Assert.Equal(new[] { "0" }, Run("GetLoadedCount"));
        }

        [Fact]
        public void WorksTheDownloadsList() {
            Connect();
            Run("LoadGroup", "0", "1000");
            foreach (string id in new[] { "1", "2", "3" })
                Run("DownloadFromLoaded", id);
            Run("DownloadMoveTop", "3");
            Run("PauseDownload", "1");
            // Moving 3 to the top gives 3, 1, 2; the second line, item 1, ends with "paused".
            Assert.Equal(new[] { "3", "1", "2" }, Run("GetDownloadsList", "0", "9").Select(set => set.Split(':')[0]));
            Assert.EndsWith("paused", Items("lbResponse")[1]);
            Run("LockDownloads");
            Run("DeleteDownload", "1");
            // While locked, the delete is refused with 409, and item 1 stays.
            Assert.EndsWith("409 Downloads are locked", Items("lbLog").Last());
            Run("UnlockDownloads");
            Run("DeleteDownload", "1");
            Run("AssembleDownload", "2");
            // After deleting 1 and assembling 2, one download remains and the files list grows to
            // 3.
            Assert.Equal(new[] { "1" }, Run("GetDownloadsCount"));
            Assert.Equal(new[] { "3" }, Run("GetFilesCount"));
        }

        [Fact]
        public void DownloadsAFileIntoALocalFile() {
            Connect();
            Assert.Equal("10: readme.txt, 25 bytes, readme.txt", Run("GetFilesList", "0", "9")[0]);
            string fileName = Path.GetTempFileName();
            // The local target path goes in the first argument and the file id in the second.
            Run("DownloadFromFiles", fileName, "10");
            Assert.Equal("The first finished file.\n", File.ReadAllText(fileName));
            File.Delete(fileName);
        }

        [Fact]
        public void WorksTheWishList() {
            Connect();
            Assert.Equal(new[] { "2" }, Run("GetWishCount"));
            Assert.Equal("12: fedora workstation iso, 2100000000 bytes", Run("GetWishList", "0", "9")[0]);
            Run("DownloadFromWish", "12");
            Assert.Equal(new[] { "1" }, Run("GetWishCount"));
            Assert.Equal(new[] { "12: fedora workstation iso, 2100000000 bytes" }, Run("GetDownloadsList", "0", "9"));
        }

        [Fact]
        public void UploadsAnNzb() {
            Connect();
            string fileName = Path.Combine(Path.GetTempPath(), "upload test.nzb");
            File.WriteAllText(fileName, "<nzb></nzb>");
            Run("UploadNzb", fileName);
            // The size 11 is the length of "<nzb></nzb>", and the name keeps its space.
            Assert.Equal(new[] { "14: upload test.nzb, 11 bytes" }, Run("GetDownloadsList", "0", "9"));
            File.Delete(fileName);
        }

        [Fact]
        public void RunsACommandOffTheWindowThread() {
            Connect();
            Find<CheckBox>("cbUseAsync").Checked = true;
            Run("ListGogs");
            // Polls for up to 500 rounds of 10 ms, pumping messages so that posted continuations
            // can fill the response list.
            for (int i = 0; i < 500 && Items("lbResponse").Count < 2; i++) {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            Assert.Equal(new[] { "Linux", "Media" }, Items("lbResponse"));
            // Sent commands are logged as "-> (thread id) name", so no such line may carry the
            // window thread's id.
            Assert.DoesNotContain(Items("lbLog"), line => line == "-> (" + Thread.CurrentThread.ManagedThreadId + ") ListGogs");
        }
    }
}
