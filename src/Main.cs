/*
 * Drives a NewsbinClient from a Windows Forms test window. The command list is filled from the
 * Command enum, and picking a command shows up to three labelled argument boxes. The execute
 * button maps the chosen command to the matching client call and prints its result in the response
 * list. Connect saves the settings, builds a new client from the address, port and password boxes,
 * subscribes the form's handlers to its events, and connects, either blocking or awaited depending
 * on the async check box. The client's connect and disconnect events, not the button clicks,
 * switch the Execute, Connect and Disconnect buttons on and off, and every sent command, response
 * line and list item it reports is written to the log list. Events that arrive off the UI thread
 * are passed back to it through Invoke before any control is touched.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Newsbin.Remote.TestClient {
    public partial class Main : Form {
        /// <summary>
        /// Holds the only connection; it is null until Connect is first pressed, and each Connect
        /// press with a numeric port replaces it with a new instance.
        /// </summary>
        NewsbinClient client;

        /// <summary>
        /// Builds the designer controls before anything else, because the command list must exist
        /// before it can be filled.
        /// </summary>
        public Main() {
            InitializeComponent();

            // Every name of the Command enum becomes a plain string item. The selection and
            // execute handlers later turn the chosen string back into the enum value with
            // Enum.Parse, so the items must stay exact enum names.
            lbCommands.Items.AddRange(Enum.GetNames(typeof(Command)));

            // Removal matches items by string equality, so these three names leave the list and
            // cannot be chosen for execution; removing a name that was never added would do
            // nothing.
            lbCommands.Items.Remove(Command.None.ToString());
            lbCommands.Items.Remove(Command.Password.ToString());
            lbCommands.Items.Remove(Command.Quit.ToString());
        }

        #region Event Handlers
        /// <summary>
        /// Logs each command the client reports sending, prefixed with an outgoing arrow and the
        /// thread id the event carries. It may be raised on any thread, because Log moves the work
        /// to the UI thread itself.
        /// </summary>
        private void ClientSentCommand(object sender, ClientSentCommandEventArgs e) {
            Log("-> (" + e.ThreadId + ") " + e.Command);
        }

        /// <summary>
        /// Logs a single item of a list reply, indented with a dash so list items stand apart from
        /// the arrows of sent commands and responses.
        /// </summary>
        private void ClientRecievedListItem(object sender, ClientReceivedListItemEventArgs e) {
            Log(" - (" + e.ThreadId + ") " + e.ListItem);
        }

        /// <summary>
        /// Logs a response line with an incoming arrow. These three logging handlers touch no
        /// control directly, so they need no thread check of their own.
        /// </summary>
        private void ClientReceivedResponse(object sender, ClientReceivedResponseEventArgs e) {
            Log("<- (" + e.ThreadId + ") " + e.Response);
        }

        /// <summary>
        /// Restores the disconnected button layout: Execute off, Connect on, Disconnect off. This
        /// handler is the only code that re-enables Connect, whichever side ended the connection.
        /// </summary>
        private void ClientDisconnected(object sender, ClientDisconnectedEventArgs e) {
            // We were close from elsewhere the the UI thread
            if (bExuteCommand.InvokeRequired) {
                // Invoke runs this same handler with the same arguments on the UI thread and
                // blocks the calling thread until it finishes. The return keeps the body from also
                // running on the wrong thread.
                bExuteCommand.Invoke(new Action<object, ClientDisconnectedEventArgs>(ClientDisconnected), sender, e);
                return;
            }

            Log("Client disconnected");
            bExuteCommand.Enabled = false;
            bConnect.Enabled = true;
            bDisconnect.Enabled = false;
        }

        /// <summary>
        /// Switches the buttons to the connected layout. Execute and Disconnect are enabled only
        /// here, which lets their click handlers use the client field without a null check.
        /// </summary>
        private void ClientConnected(object sender, ClientConnectedEventArgs e) {
            // We were connected from elsewhere the the UI thread
            if (bExuteCommand.InvokeRequired) {
                // Same marshalling as in ClientDisconnected: the UI-thread call does the work, and
                // the return ends the off-thread call.
                bExuteCommand.Invoke(new Action<object, ClientConnectedEventArgs>(ClientConnected), sender, e);
                return;
            }

            Log("Client connected");
            bExuteCommand.Enabled = true;
            bConnect.Enabled = false;
            bDisconnect.Enabled = true;
        }
        #endregion

        #region Misc Methods
        /// <summary>
        /// Appends one line to the log list and keeps the view following new lines, whichever
        /// thread the caller is on.
        /// </summary>
        protected void Log(string logLine) {
            // Called from another thread
            if (lbLog.InvokeRequired) {
                // Re-enters Log on the UI thread. Invoke is synchronous, so a worker thread that
                // logs here waits until the line has been added.
                lbLog.Invoke(new Action<string>(Log), logLine);
                return;
            }

            // Called from UI thread
            lbLog.Items.Add(logLine);
            // Scrolling runs after the add, so the new item count is part of the calculation.
            ScrollToLastLine(lbLog);
        }

        /// <summary>
        /// Keeps a list box following its newest line only while the view is already at the bottom.
        /// If the user has scrolled up, TopIndex no longer matches and the view stays where they
        /// left it.
        /// </summary>
        protected void ScrollToLastLine(ListBox listBox) {
            // Integer division gives the number of whole rows that fit. For example, 143 pixels of
            // height with 13-pixel items gives 11.
            int visibleItems = listBox.ClientSize.Height / listBox.ItemHeight;
            // This runs after an item was added, so the bottom position before the add is Count -
            // visibleItems - 1. With 11 visible rows and the 12th item just added, that is 12 - 11
            // - 1 = 0, so a list still at the top follows. TopIndex is then set to 12 - 11 + 1 =
            // 2, asking for a top row at or past the last full page.
            if (listBox.TopIndex == (listBox.Items.Count - visibleItems - 1))
                listBox.TopIndex = (listBox.Items.Count - visibleItems + 1);
        }
        #endregion

        /// <summary>
        /// Shows and labels only as many argument boxes as the selected command takes. The text
        /// boxes are not cleared, so text typed for an earlier command is still there and will be
        /// read by the next execution.
        /// </summary>
        private void lbCommands_SelectedIndexChanged(object sender, EventArgs e) {
            // The item text is an exact enum name added in the constructor, so Enum.Parse maps it
            // straight back to the value.
            Command selectedCommand = (Command)Enum.Parse(typeof(Command), lbCommands.SelectedItem.ToString());

            // Commands with no case below keep zero, which hides all three argument rows.
            int arguments = 0;

            switch (selectedCommand) {
                case Command.Password:
                    arguments = 1;
                    lArgument1.Text = "Password hash";
                    break;
                case Command.GetBandwidthLimiterState:
                    // Empty to get the state, 0/1 to set it
                    arguments = 1;
                    // The label text is only a hint. Execution treats an exactly empty box as a
                    // read, and any other text as a set in which only "1" means on.
                    lArgument1.Text = "State (None/0/1)";
                    break;
                case Command.GetPausedState:
                    // Empty to get the state, 0/1 to set it
                    arguments = 1;
                    lArgument1.Text = "State (None/0/1)";
                    break;
                // Case groups share one label. The execute handler decides for each command
                // whether the text is passed as a string or parsed as a number.
                case Command.ListChildren:
                case Command.ListChildrenDetails:
                    arguments = 1;
                    lArgument1.Text = "GoG name";
                    break;
                case Command.SetFilterMinSize:
                case Command.SetFilterMaxSize:
                    // Sets the filter size
                    arguments = 1;
                    lArgument1.Text = "Size";
                    break;
                case Command.AddGroupFilter:
                    // Adds a filter to the list
                    arguments = 1;
                    lArgument1.Text = "Group name";
                    break;
                case Command.SetFilterAge:
                    // Sets the filter age
                    arguments = 1;
                    lArgument1.Text = "Age";
                    break;
                case Command.SetTextFilter:
                case Command.FindInDownloadList:
                    arguments = 1;
                    lArgument1.Text = "Search string";
                    break;
                case Command.HideOld:
                case Command.EnableFilters:
                    arguments = 1;
                    lArgument1.Text = "State (0/1)";
                    break;
                // All of these take one set id, which the execute handler parses as an int,
                // sending 0 when the text is not a number.
                case Command.MarkOld:
                case Command.DeleteFromGroup:
                case Command.DownloadFromLoaded:
                case Command.AssembleDownload:
                case Command.DeleteDownload:
                case Command.PauseDownload:
                case Command.ResumeDownload:
                case Command.DownloadMoveUp:
                case Command.DownloadMoveDown:
                case Command.DownloadMoveTop:
                case Command.DownloadMoveBottom:
                case Command.DownloadFromWish:
                    arguments = 1;
                    lArgument1.Text = "Set id";
                    break;
                // The file name is passed as text, while the set id from the second box is parsed
                // as an int.
                case Command.DownloadFromFiles:
                    arguments = 2;
                    lArgument1.Text = "File name";
                    lArgument2.Text = "Set id";
                    break;
                case Command.SetFilterProfile:
                    // Sets the filter profile
                    arguments = 1;
                    lArgument1.Text = "Filter name";
                    break;
                // Three arguments: the two ages are parsed as ints, and the search string is
                // passed exactly as typed.
                case Command.SearchLocal:
                case Command.SearchInternet:
                    arguments = 3;
                    lArgument1.Text = "Min age";
                    lArgument2.Text = "Max age";
                    lArgument3.Text = "Search string";
                    break;
                case Command.LoadGroup:
                    arguments = 2;
                    lArgument1.Text = "Min age";
                    lArgument2.Text = "Max age";
                    break;
                // Both ends of the range are parsed as ints; text that does not parse is sent as
                // 0.
                case Command.ListLoaded:
                case Command.GetDownloadsList:
                case Command.GetFilesList:
                case Command.GetWishList:
                    arguments = 2;
                    lArgument1.Text = "Start index";
                    lArgument2.Text = "End index";
                    break;
                case Command.FindLoaded:
                    arguments = 1;
                    lArgument1.Text = "Search string";
                    break;
                // The column is parsed as an int, and the direction is true only when the second
                // box holds exactly "1".
                case Command.SortLoaded:
                case Command.SortDownloadsList:
                    // Sort columns
                    arguments = 2;
                    lArgument1.Text = "Column";
                    lArgument2.Text = "Ascending (0/1)";
                    break;
                case Command.GetNzbFromLoaded:
                    arguments = 2;
                    lArgument1.Text = "Min index";
                    lArgument2.Text = "Max index";
                    break;
                case Command.UploadNzb:
                    arguments = 1;
                    lArgument1.Text = "NZB File Name";
                    break;
            }

            // A row is visible when the count is greater than its index. For example, 2 arguments
            // shows rows 1 and 2 and hides row 3. Labels of hidden rows keep their old text until
            // a later command sets them.
            lArgument1.Visible = arguments > 0;
            tbArgument1.Visible = arguments > 0;

            lArgument2.Visible = arguments > 1;
            tbArgument2.Visible = arguments > 1;

            lArgument3.Visible = arguments > 2;
            tbArgument3.Visible = arguments > 2;
        }

        /// <summary>
        /// Runs the selected command against the connected client and lists what it returns. With
        /// the async box checked, each call is awaited and the method resumes on the UI thread, so
        /// the response list can be updated directly. With it unchecked, the call blocks the UI
        /// thread until the client returns. Commands with no case here clear the response list and
        /// do nothing else.
        /// </summary>
        private async void bExuteCommand_Click(object sender, EventArgs e) {
            // Clearing comes first, so old results disappear even when no command is selected.
            lbResponse.Items.Clear();

            // Does nothing until a command is selected. A client exists, as the button is enabled
            // only by ClientConnected.
            if (lbCommands.SelectedItem == null)
                return;

            // The command is read again from the list rather than cached, so it is whatever is
            // selected at the moment of the click.
            Command command = (Command)Enum.Parse(typeof(Command), lbCommands.SelectedItem.ToString());

            switch (command) {
                case Command.GetStatus:
                    {
                        NewsbinStatus status;

                        // The checkbox is read at click time, so toggling it between commands
                        // switches the calling style without reconnecting.
                        if (cbUseAsync.Checked)
                            status = await client.GetStatusAsync();
                        else
                            status = client.GetStatus();

                        lbResponse.Items.Add("DataFolderFreeSpace: " + status.DataFolderFreeSpace);
                        lbResponse.Items.Add("DownloadFolderFreeSpace: " + status.DownloadFolderFreeSpace);
                        lbResponse.Items.Add("QueuedFileSize: " + status.QueuedFileSize);
                        lbResponse.Items.Add("Speed: " + status.Speed);

                        // Each speed sample is listed on its own indented line after its index,
                        // for example " 0: " followed by the first sample.
                        for (int i = 0; i < status.SpeedSamples.Count; i++)
                            lbResponse.Items.Add(" " + i + ": " + status.SpeedSamples[i]);

                        break;
                    }
                case Command.GetBandwidthLimiterState:
                    {
                        bool result;
                        // Get or set is chosen by whether the box is exactly empty, so a single
                        // space already counts as a set. On a set, "1" passes true, and any other
                        // text, including "0" or "None", passes false.
                        if (tbArgument1.Text == "") { // Get state
                            if (cbUseAsync.Checked)
                                result = await client.GetBandwidthLimiterStateAsync();
                            else
                                result = client.GetBandwidthLimiterState();
                        } else { // Set state
                            if (cbUseAsync.Checked)
                                result = await client.SetBandwidthLimiterStateAsync(GetArgument1AsBool());
                            else
                                result = client.SetBandwidthLimiterState(GetArgument1AsBool());
                        }

                        // The bool the client returns is printed on both the read path and the set
                        // path.
                        lbResponse.Items.Add(result.ToString());

                        break;
                    }
                case Command.GetPausedState:
                    {
                        bool result;
                        // Same rule as for the bandwidth limiter: an empty box reads the paused
                        // state, and any other text sets it, true only for "1".
                        if (tbArgument1.Text == "") { // Get state
                            if (cbUseAsync.Checked)
                                result = await client.GetPausedStateAsync();
                            else
                                result = client.GetPausedState();
                        } else { // Set state
                           if (cbUseAsync.Checked)
                                result = await client.SetPausedStateAsync(GetArgument1AsBool());
                            else
                                result = client.SetPausedState(GetArgument1AsBool());
                        }
                        
                        lbResponse.Items.Add(result.ToString());

                        break;
                    }
                case Command.ListServers:
                    {
                        IEnumerable<string> servers;

                        if (cbUseAsync.Checked)
                            servers = await client.ListServersAsync();
                        else
                            servers = client.ListServers();

                        // List replies come back as an enumeration of strings, one response line
                        // per element; an empty result leaves the response list empty.
                        foreach (string server in servers)
                            lbResponse.Items.Add(server);
                        
                        break;
                    }
                case Command.ListGogs:
                    {
                        IEnumerable<string> gogs;

                        if (cbUseAsync.Checked)
                            gogs = await client.ListGogsAsync();
                        else
                            gogs = client.ListGogs();

                        foreach (string gog in gogs)
                            lbResponse.Items.Add(gog);

                        break;
                    }
                case Command.ListGroups:
                    {
                        IEnumerable<string> groups;

                        if (cbUseAsync.Checked)
                            groups = await client.ListGroupsAsync();
                        else 
                            groups = client.ListGroups();

                        foreach (string group in groups)
                            lbResponse.Items.Add(group);

                        break;
                    }
                case Command.ListChildren:
                    {
                        IEnumerable<string> children;

                        // The GoG name is passed exactly as typed, including empty text or
                        // surrounding spaces.
                        if (cbUseAsync.Checked)
                            children = await client.ListChildrenAsync(tbArgument1.Text);
                        else
                            children = client.ListChildren(tbArgument1.Text);

                        foreach (string child in children)
                            lbResponse.Items.Add(child);

                        break;
                    }
                case Command.ListChildrenDetails:
                    {
                        IEnumerable<string> childDetails;

                        if (cbUseAsync.Checked)
                            childDetails = await client.ListChildrenDetailsAsync(tbArgument1.Text);
                        else
                            childDetails = client.ListChildrenDetails(tbArgument1.Text);

                        foreach (string childDetail in childDetails)
                            lbResponse.Items.Add(childDetail);

                        break;
                    }
                case Command.ListFilters:
                    {
                        IEnumerable<string> filters;

                        if (cbUseAsync.Checked)
                            filters = await client.ListFiltersAsync();
                        else
                            filters = client.ListFilters();

                        foreach (string filter in filters)
                            lbResponse.Items.Add(filter);

                        break;
                    }
                // Setter commands such as this one print nothing to the response list; only what
                // the client reports through its events appears, in the log.
                case Command.SetFilterMinSize:
                    {
                        if (cbUseAsync.Checked)
                            await client.SetFilterMinSizeAsync(GetArgument1AsLong());
                        else
                            client.SetFilterMinSize(GetArgument1AsLong());

                        break;
                    }
                case Command.SetFilterMaxSize:
                    {
                        if (cbUseAsync.Checked)
                            await client.SetFilterMaxSizeAsync(GetArgument1AsLong());
                        else
                            client.SetFilterMaxSize(GetArgument1AsLong());

                        break;
                    }
                case Command.AddGroupFilter:
                    {
                        if (cbUseAsync.Checked)
                            await client.AddGroupFilterAsync(tbArgument1.Text);
                        else
                            client.AddGroupFilter(tbArgument1.Text);

                        break;
                    }
                // The age is parsed as a long, so values beyond the int range still get through;
                // text that is not a number is sent as 0.
                case Command.SetFilterAge:
                    {
                        if (cbUseAsync.Checked)
                            await client.SetFilterAgeAsync(GetArgument1AsLong());
                        else
                            client.SetFilterAge(GetArgument1AsLong());

                        break;
                    }
                case Command.SetTextFilter:
                    {
                        if (cbUseAsync.Checked)
                            await client.SetTextFilterAsync(tbArgument1.Text);
                        else
                            client.SetTextFilter(tbArgument1.Text);

                        break;
                    }
                // Only "1" turns hiding on; an empty box or any other text passes false.
                case Command.HideOld:
                    {
                        if (cbUseAsync.Checked)
                            await client.HideOldAsync(GetArgument1AsBool());
                        else
                            client.HideOld(GetArgument1AsBool());

                        break;
                    }
                case Command.EnableFilters:
                    {
                        if (cbUseAsync.Checked)
                            await client.EnableFiltersAsync(GetArgument1AsBool());
                        else
                            client.EnableFilters(GetArgument1AsBool());

                        break;
                    }
                case Command.MarkOld:
                    {
                        if (cbUseAsync.Checked)
                            await client.MarkOldAsync(GetArgument1AsInt());
                        else
                            client.MarkOld(GetArgument1AsInt());

                        break;
                    }
                case Command.MarkAllOld:
                    {
                        if (cbUseAsync.Checked)
                            await client.MarkAllOldAsync();
                        else
                            client.MarkAllOld();

                        break;
                    }
                case Command.SetFilterProfile:
                    {
                        if (cbUseAsync.Checked)
                            await client.SetFilterProfileAsync(tbArgument1.Text);
                        else
                            client.SetFilterProfile(tbArgument1.Text);

                        break;
                    }
                case Command.ClearFilters:
                    {
                        if (cbUseAsync.Checked)
                            await client.ClearFiltersAsync();
                        else
                            client.ClearFilters();

                        break;
                    }
                case Command.SearchLocal:
                    {
                        // The search string comes from the third box, which the selection handler
                        // shows only for the two search commands.
                        if (cbUseAsync.Checked)
                            await client.SearchLocalAsync(GetArgument1AsInt(), GetArgument2AsInt(), tbArgument3.Text);
                        else
                            client.SearchLocal(GetArgument1AsInt(), GetArgument2AsInt(), tbArgument3.Text);

                        break;
                    }
                case Command.SearchInternet:
                    {
                        if (cbUseAsync.Checked)
                            await client.SearchInternetAsync(GetArgument1AsInt(), GetArgument2AsInt(), tbArgument3.Text);
                        else
                            client.SearchInternet(GetArgument1AsInt(), GetArgument2AsInt(), tbArgument3.Text);

                        break;
                    }
                case Command.LoadGroup:
                    {
                        long count;

                        // LoadGroup returns a count, which is printed as the only response line.
                        if (cbUseAsync.Checked)
                            count = await client.LoadGroupAsync(GetArgument1AsInt(), GetArgument2AsInt());
                        else
                            count = client.LoadGroup(GetArgument1AsInt(), GetArgument2AsInt());

                        lbResponse.Items.Add(count.ToString());

                        break;
                    }
                case Command.ClearGroup:
                    {
                        if (cbUseAsync.Checked)
                            await client.ClearGroupAsync();
                        else
                            client.ClearGroup();

                        break;
                    }
                case Command.DeleteFromGroup:
                    {
                        if (cbUseAsync.Checked)
                            await client.DeleteFromGroupAsync(GetArgument1AsInt());
                        else
                            client.DeleteFromGroup(GetArgument1AsInt());

                        break;
                    }
                case Command.GetLoadedCount:
                    {
                        long count;

                        if (cbUseAsync.Checked)
                            count = await client.GetLoadedCountAsync();
                        else
                            count = client.GetLoadedCount();

                        lbResponse.Items.Add(count.ToString());

                        break;
                    }
                case Command.ListLoaded:
                    {
                        IEnumerable<GroupFileSet> sets;

                        // Rows come back as GroupFileSet objects and are shown through their
                        // ToString, one line per set.
                        if (cbUseAsync.Checked)
                            sets = await client.ListLoadedAsync(GetArgument1AsInt(), GetArgument2AsInt());
                        else
                            sets = client.ListLoaded(GetArgument1AsInt(), GetArgument2AsInt());

                        foreach (GroupFileSet set in sets)
                            lbResponse.Items.Add(set.ToString());

                        break;
                    }
                case Command.SortLoaded:
                    {
                        if (cbUseAsync.Checked)
                            await client.SortLoadedAsync(GetArgument1AsInt(), GetArgument2AsBool());
                        else
                            client.SortLoaded(GetArgument1AsInt(), GetArgument2AsBool());

                        break;
                    }
                case Command.ClearLoaded:
                    {
                        if (cbUseAsync.Checked)
                            await client.ClearLoadedAsync();
                        else
                            client.ClearLoaded();

                        break;
                    }
                case Command.FindLoaded:
                    {
                        if (cbUseAsync.Checked)
                            await client.FindLoadedAsync(tbArgument1.Text);
                        else
                            client.FindLoaded(tbArgument1.Text);

                        break;
                    }
                case Command.DownloadFromLoaded:
                    {
                        if (cbUseAsync.Checked)
                            await client.DownloadFromLoadedAsync(GetArgument1AsInt());
                        else
                            client.DownloadFromLoaded(GetArgument1AsInt());

                        break;
                    }
                case Command.GetNzbFromLoaded:
                    {
                        // Nothing from this call is written to the response list; only the
                        // client's events, if raised, show the exchange in the log.
                        if (cbUseAsync.Checked)
                            await client.GetNzbFromLoadedAsync(GetArgument1AsInt(), GetArgument2AsInt());
                        else
                            client.GetNzbFromLoaded(GetArgument1AsInt(), GetArgument2AsInt());

                        break;
                    }
                case Command.GetDownloadsCount:
                    {
                        long count;

                        if (cbUseAsync.Checked)
                            count = await client.GetDownloadsCountAsync();
                        else
                            count = client.GetDownloadsCount();

                        lbResponse.Items.Add(count.ToString());

                        break;
                    }
                // Lock and unlock take no arguments, and the selection handler has no case for
                // them, so their argument rows are hidden.
                case Command.LockDownloads:
                    {
                        if (cbUseAsync.Checked)
                            await client.LockDownloadsAsync();
                        else
                            client.LockDownloads();

                        break;
                    }
                case Command.UnlockDownloads:
                    {
                        if (cbUseAsync.Checked)
                            await client.UnlockDownloadsAsync();
                        else
                            client.UnlockDownloads();

                        break;
                    }
                // The two range ints are passed through unchanged; this handler puts no rule on
                // their order or size.
                case Command.GetDownloadsList:
                    {
                        IEnumerable<DownloadFileSet> sets;

                        if (cbUseAsync.Checked)
                            sets = await client.GetDownloadsListAsync(GetArgument1AsInt(), GetArgument2AsInt());
                        else
                            sets = client.GetDownloadsList(GetArgument1AsInt(), GetArgument2AsInt());

                        foreach (DownloadFileSet set in sets)
                            lbResponse.Items.Add(set.ToString());
                        
                        break;
                    }
                case Command.SortDownloadsList:
                    {
                        if (cbUseAsync.Checked)
                            await client.SortDownloadsListAsync(GetArgument1AsInt(), GetArgument2AsBool());
                        else
                            client.SortDownloadsList(GetArgument1AsInt(), GetArgument2AsBool());

                        break;
                    }
                case Command.ClearDownloadList:
                    {
                        if (cbUseAsync.Checked)
                            await client.ClearDownloadListAsync();
                        else
                            client.ClearDownloadList();

                        break;
                    }
                case Command.FindInDownloadList:
                    {
                        if (cbUseAsync.Checked)
                            await client.FindInDownloadListAsync(tbArgument1.Text);
                        else
                            client.FindInDownloadList(tbArgument1.Text);
                        
                        break;
                    }
                case Command.AssembleDownload:
                    {
                        if (cbUseAsync.Checked)
                            await client.AssembleDownloadAsync(GetArgument1AsInt());
                        else
                            client.AssembleDownload(GetArgument1AsInt());
                        
                        break;
                    }
                case Command.DeleteDownload:
                    {
                        if (cbUseAsync.Checked)
                            await client.DeleteDownloadAsync(GetArgument1AsInt());
                        else
                            client.DeleteDownload(GetArgument1AsInt());
                        
                        break;
                    }
                case Command.PauseDownload:
                    {
                        if (cbUseAsync.Checked)
                            await client.PauseDownloadAsync(GetArgument1AsInt());
                        else
                            client.PauseDownload(GetArgument1AsInt());

                        break;
                    }
                case Command.ResumeDownload:
                    {
                        if (cbUseAsync.Checked)
                            await client.ResumeDownloadAsync(GetArgument1AsInt());
                        else
                            client.ResumeDownload(GetArgument1AsInt());

                        break;
                    }
                case Command.DownloadMoveUp:
                    {
                        if (cbUseAsync.Checked)
                            await client.DownloadMoveUpAsync(GetArgument1AsInt());
                        else
                            client.DownloadMoveUp(GetArgument1AsInt());

                        break;
                    }
                case Command.DownloadMoveDown:
                    {
                        if (cbUseAsync.Checked)
                            await client.DownloadMoveDownAsync(GetArgument1AsInt());
                        else
                            client.DownloadMoveDown(GetArgument1AsInt());

                        break;
                    }
                case Command.DownloadMoveTop:
                    {
                        if (cbUseAsync.Checked)
                            await client.DownloadMoveTopAsync(GetArgument1AsInt());
                        else
                            client.DownloadMoveTop(GetArgument1AsInt());

                        break;
                    }
                case Command.DownloadMoveBottom:
                    {
                        if (cbUseAsync.Checked)
                            await client.DownloadMoveBottomAsync(GetArgument1AsInt());
                        else
                            client.DownloadMoveBottom(GetArgument1AsInt());

                        break;
                    }
                case Command.GetFilesCount:
                    {
                        long count;
                        
                        if (cbUseAsync.Checked)
                            count =  await client.GetFilesCountAsync();
                        else
                            count = client.GetFilesCount();

                        lbResponse.Items.Add(count.ToString());

                        break;
                    }
                case Command.GetFilesList:
                    {
                        IEnumerable<FilesFileSet> sets;
                        
                        if (cbUseAsync.Checked)
                            sets = await client.GetFilesListAsync(GetArgument1AsInt(), GetArgument2AsInt());
                        else
                            sets = client.GetFilesList(GetArgument1AsInt(), GetArgument2AsInt());

                        foreach (FilesFileSet set in sets)
                            lbResponse.Items.Add(set.ToString());
                        
                        break;
                    }
                // DownloadFromFiles is the one command whose first argument is sent as text and
                // whose second is parsed as a number.
                case Command.DownloadFromFiles:
                    {
                        if (cbUseAsync.Checked)
                            await client.DownloadFromFilesAsync(tbArgument1.Text, GetArgument2AsInt());
                        else
                            client.DownloadFromFiles(tbArgument1.Text, GetArgument2AsInt());

                        break;
                    }
                case Command.GetWishCount:
                    {
                        long count;

                        if (cbUseAsync.Checked)
                            count = await client.GetWishCountAsync();
                        else
                            count = client.GetWishCount();

                        lbResponse.Items.Add(count.ToString());

                        break;
                    }
                case Command.GetWishList:
                    {
                        IEnumerable<WishFileSet> sets;

                        if (cbUseAsync.Checked)
                            sets = await client.GetWishListAsync(GetArgument1AsInt(), GetArgument2AsInt());
                        else
                            sets = client.GetWishList(GetArgument1AsInt(), GetArgument2AsInt());

                        foreach (WishFileSet set in sets)
                            lbResponse.Items.Add(set.ToString());

                        break;
                    }
                case Command.DownloadFromWish:
                    {
                        if (cbUseAsync.Checked)
                            await client.DownloadFromWishAsync(GetArgument1AsInt());
                        else
                            client.DownloadFromWish(GetArgument1AsInt());

                        break;
                    }
                // The NZB file name is passed exactly as typed; this handler does not check the
                // path before the call.
                case Command.UploadNzb:
                    {
                        if (cbUseAsync.Checked)
                            await client.UploadNzbAsync(tbArgument1.Text);
                        else
                            client.UploadNzb(tbArgument1.Text);

                        break;
                    }
            }
        }

        /// <summary>
        /// A bool argument is true only for the exact text "1", so " 1", "true" or "yes" all give
        /// false.
        /// </summary>
        private bool GetArgument1AsBool() { return tbArgument1.Text == "1"; }
        private bool GetArgument2AsBool() { return tbArgument2.Text == "1"; }
        /// <summary>
        /// Numbers use TryParse with its default style and the current culture, which accepts
        /// surrounding spaces and a sign. Anything that fails, including overflow, becomes 0. For
        /// example, " 42" gives 42, "abc" gives 0, and "3000000000" gives 0 as an int but parses as
        /// a long.
        /// </summary>
        private int GetArgument1AsInt() { int result; return int.TryParse(tbArgument1.Text, out result) ? result : 0; }
        private long GetArgument1AsLong() { long result; return long.TryParse(tbArgument1.Text, out result) ? result : 0; }
        private int GetArgument2AsInt() { int result; return int.TryParse(tbArgument2.Text, out result) ? result : 0; }
        private long GetArgument2AsLong() { long result; return long.TryParse(tbArgument2.Text, out result) ? result : 0; }

        /// <summary>
        /// Saves the settings, builds a fresh client and connects. The buttons are not changed
        /// here; they change only in the ClientConnected handler.
        /// </summary>
        private async void bConnect_Click(object sender, EventArgs e) {
            // Write settings
            Properties.Settings.Default.IPAddress = m_IPAddress.Text;
            // Port is stored as the raw text and converted only when the client is built below.
            // Text that is not a number is logged and nothing is connected.
            Properties.Settings.Default.Port = m_Port.Text;
            Properties.Settings.Default.Password = m_Password.Text;
            // The async choice is saved with the rest, although the checkbox is also bound to this
            // setting and updates it on every change.
            Properties.Settings.Default.UseAsync = cbUseAsync.Checked;
            // Saving happens before the port is checked, so an invalid port text is still stored
            // and comes back in the box on the next start.
            Properties.Settings.Default.Save();

            // Connect
            int port;
            // For example, "8080" parses to 8080. "80a" logs a message and returns, leaving the
            // previous client, if any, in the field.
            if (!int.TryParse(m_Port.Text, out port)) {
                Log("Port is not a number: " + m_Port.Text);
                return;
            }
            // Each press with a numeric port replaces the field with a new client built from the
            // box values as they are at this moment.
            client = new NewsbinClient(m_IPAddress.Text, port, m_Password.Text);
            // Handlers are attached before connecting, so the connected event and the first
            // commands are not missed.
            client.ClientConnected += new ClientConnectedEventHandler(ClientConnected);
            client.ClientDisconnected += new ClientDisconnectedEventHandler(ClientDisconnected);
            client.ClientReceivedResponse += new ClientReceivedResponseEventHandler(ClientReceivedResponse);
            client.ClientRecievedListItem += new ClientReceivedListItemEventHandler(ClientRecievedListItem);
            client.ClientSentCommand += new ClientSentCommandEventHandler(ClientSentCommand);

            // With the box unchecked, the UI thread waits inside Connect; with it checked, the
            // click returns to the message loop while the connection is made.
            if (cbUseAsync.Checked)
                await client.ConnectAsync();
            else
                client.Connect();
        }

        /// <summary>
        /// Disconnect is enabled only after ClientConnected, so the client field is set when this
        /// runs. The button layout is reset by ClientDisconnected, not by this handler.
        /// </summary>
        private async void bDisconnect_Click(object sender, EventArgs e) {
            if (cbUseAsync.Checked)
                await client.DisconnectAsync();
            else
                client.Disconnect();
        }
    }
}
