/*
 * Declares the handler delegates and argument classes for the events NewsbinClient raises, one
 * delegate and one argument type per event. The command, response and list-item arguments also
 * carry the line concerned, set once by their constructor.
 */
using System;
using System.Threading;

namespace Newsbin.Remote {
    public delegate void ClientConnectedEventHandler(object sender, ClientConnectedEventArgs e);
    public delegate void ClientDisconnectedEventHandler(object sender, ClientDisconnectedEventArgs e);
    public delegate void ClientSentCommandEventHandler(object sender, ClientSentCommandEventArgs e);
    public delegate void ClientReceivedResponseEventHandler(object sender, ClientReceivedResponseEventArgs e);
    public delegate void ClientReceivedListItemEventHandler(object sender, ClientReceivedListItemEventArgs e);

    /// <summary>
    /// Each argument object carries the managed id of the thread that raised it.
    /// </summary>
    public class ClientConnectedEventArgs : EventArgs {
        /// <summary>
        /// As a property initializer this runs at construction, so a handler that reads it later on
        /// another thread still gets the constructing thread. NewsbinClient builds each object just
        /// before raising it, and under the Async methods that is a pool thread.
        /// </summary>
        public int ThreadId { get; } = Thread.CurrentThread.ManagedThreadId;
    }

    public class ClientDisconnectedEventArgs : EventArgs {
        public int ThreadId { get; } = Thread.CurrentThread.ManagedThreadId;
    }

    public class ClientSentCommandEventArgs : EventArgs {
        public int ThreadId { get; } = Thread.CurrentThread.ManagedThreadId;
        /// <summary>
        /// The line sent, without its line end.
        /// </summary>
        public string Command { get; }
        public ClientSentCommandEventArgs(string command) { Command = command; }
    }

    public class ClientReceivedResponseEventArgs : EventArgs {
        public int ThreadId { get; } = Thread.CurrentThread.ManagedThreadId;
        /// <summary>
        /// The whole status line with its code, e.g. "200 Welcome", minus the trailing CR.
        /// </summary>
        public string Response { get; }
        public ClientReceivedResponseEventArgs(string response) { Response = response; }
    }

    public class ClientReceivedListItemEventArgs : EventArgs {
        public int ThreadId { get; } = Thread.CurrentThread.ManagedThreadId;
        public string ListItem { get; }
        public ClientReceivedListItemEventArgs(string listItem) { ListItem = listItem; }
    }
}
