using System;
using System.Windows.Forms;

namespace Newsbin.Remote.TestClient {
    static class Program {
        /// <summary>
        /// Starts the tester with its one window.
        /// </summary>
        [STAThread]
        static void Main() {
            Application.Run(new Main());
        }
    }
}
