/*
 * Entry point for the installer UI. Before any window exists, it installs a certificate check for
 * outgoing TLS, sets WinForms rendering defaults and routes unhandled UI exceptions to one
 * handler. It also replaces the synchronization context, so exceptions from posted callbacks reach
 * that same handler. The handler shows the exception chain, writes it to a log file and exits the
 * application.
 */
using System;
using System.Threading;
using System.Windows.Forms;

using Net = System.Net;
using Path = System.IO.Path;
using Directory = System.IO.Directory;

namespace Renrivan.Licensing.SharePoint.Installer
{
    internal static class Program
    {
        private const string SslThumbprint = "ab6530340c7fc3efc9912522f2bd5ea2f73acee7";

        public static bool NoDeployment { get; set; }

        public static bool DoUninstall { get; set; }
       
        [STAThread]
        private static void Main(string[] args)
        {
            // The callback applies to the whole process. A server certificate passes when its hash
            // string equals SslThumbprint ignoring case, even if it has chain or name errors, or
            // when it has no policy errors at all.
            Net.ServicePointManager.ServerCertificateValidationCallback =
                new Net.Security.RemoteCertificateValidationCallback(
                        (sender, cert, chain, error) =>
                            SslThumbprint.Equals(cert.GetCertHashString(), StringComparison.OrdinalIgnoreCase) ||
                            error == Net.Security.SslPolicyErrors.None);

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            // CatchException sends UI-thread exceptions to ThreadException instead of ending the
            // process. This mode can only be set before the first window is created.
            Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
            Application.ThreadException += Application_ThreadException;
            ThreadExceptionContext.Install();

            Application.Run(new MainForm());
        }

        /// <summary>
        /// Posts to the UI thread like WindowsFormsSynchronizationContext (sealed under Mono), and
        /// hands what a posted callback throws, such as a worker's RunWorkerCompleted, to
        /// ThreadException. Mono would otherwise keep it for an EndInvoke that nobody calls.
        /// </summary>
        internal sealed class ThreadExceptionContext : SynchronizationContext
        {
            private readonly WindowsFormsSynchronizationContext _ui = new WindowsFormsSynchronizationContext();

            /// <summary>
            /// Must run before any control is created; controls then keep this context instead of
            /// installing their own.
            /// </summary>
            public static void Install()
            {
                WindowsFormsSynchronizationContext.AutoInstall = false;
                SetSynchronizationContext(new ThreadExceptionContext());
            }

            public override void Post(SendOrPostCallback d, object state)
            {
                _ui.Post(s =>
                {
                    try
                    {
                        d(s);
                    }
                    catch (Exception ex)
                    {
                        Application.OnThreadException(ex);
                    }
                }, state);
            }

            public override void Send(SendOrPostCallback d, object state)
            {
                // Send is not wrapped, so whatever a sent callback throws goes back to the caller
                // of Send.
                _ui.Send(d, state);
            }
        }

        private static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
        {
            DisplayError(e.Exception);

            // The finally block exits the application even if the log cannot be written. Any
            // routed error therefore ends the run once the modal message box is closed.
            try
            {
                var appPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                appPath = Path.Combine(appPath, "RENRIVAN Deployment Toolkit 2010b");
                if (!Directory.Exists(appPath))
                    Directory.CreateDirectory(appPath);

                // The log file is overwritten, so Error.txt holds only the latest exception's full
                // text, including its stack trace.
                using (var sw = new System.IO.StreamWriter(Path.Combine(appPath, "Error.txt")))
                {
                    sw.WriteLine(e.Exception.ToString());
                }
            }
            finally
            {
                Application.Exit();
            }
        }

        public static void DisplayError(Exception ex)
        {
            var sb = new System.Text.StringBuilder();

            // Walks the InnerException chain from the outermost exception inward. An exception "A"
            // wrapping "B" shows two lines: "--> A", then "--> B".
            for (; ex != null; ex = ex.InnerException)
            {
                sb.Append("--> ");
                sb.AppendLine(ex.Message);
            }

            MessageBox.Show(sb.ToString(), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}
