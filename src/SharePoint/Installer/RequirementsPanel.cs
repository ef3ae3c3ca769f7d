/*
 * Runs four prerequisite checks on a background worker and shows each one as an icon and message
 * row. DoCheck clears the rows and starts the worker, which runs the client, connection, admin and
 * online checks in that order. Each check reports progress with its row number, 1 to 4, and a
 * CheckResult. ProgressChanged puts that result into the matching row on the UI thread, and
 * CheckCompleted fires when the worker ends. Context should be set before DoCheck, because the
 * connection and admin checks query it; with a null Context the connection check fails.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Microsoft.SharePoint.Client;
using Renrivan.Licensing.SharePoint.Installer.Properties;

namespace Renrivan.Licensing.SharePoint.Installer
{
    public partial class RequirementsPanel : UserControl
    {
        /// <summary>
        /// Pairs a status icon with a row message. The factories differ only in the icon: Check
        /// marks a step in progress, and Ok, Warn or Fail marks its outcome.
        /// </summary>
        private class CheckResult
        {
            public Image Icon { get; private set; }

            public string Message { get; private set; }

            private CheckResult(Image icon, string message)
            {
                Icon = icon;
                Message = message;
            }

            public static CheckResult Check(string message)
            {
                return new CheckResult(Resources.CheckIcon, message);
            }

            public static CheckResult Warn(string message)
            {
                return new CheckResult(Resources.WarnIcon, message);
            }

            public static CheckResult Fail(string message)
            {
                return new CheckResult(Resources.FailIcon, message);
            }

            public static CheckResult Ok(string message)
            {
                return new CheckResult(Resources.OkIcon, message);
            }
        }

        public event EventHandler<EventArgs> CheckCompleted;

        public ClientContext Context { get; set; }

        /// <summary>
        /// True only if all four checks passed in the latest run. DoWork resets it to false at the
        /// start of each run.
        /// </summary>
        public bool CanProceed { get; private set; }

        public RequirementsPanel()
        {
            InitializeComponent();
        }
        
        public void DoCheck()
        {
            _clientBox.Image = null;
            _clientLabel.Text = null;
            _connectBox.Image = null;
            _connectLabel.Text = null;
            _adminBox.Image = null;
            _adminLabel.Text = null;
            _onlineBox.Image = null;
            _onlineLabel.Text = null;

            // RunWorkerAsync throws InvalidOperationException if the previous run is still busy.
            _background.RunWorkerAsync();
        }

        private bool CheckOnline()
        {
            // Progress values here are row numbers, not percentages; 4 is the online row.
            _background.ReportProgress(4, CheckResult.Check("Checking whether connecting to activation server is possible..."));

            var check = false;

            using (var client = new ActivationClient())
            {
                try
                {
                    // Any reply counts as reachable, whatever license it returns; only an
                    // exception fails the check. That error box is shown from the worker thread
                    // before the row is updated.
                    client.LoadLicense("PING"); check = true;
                }
                catch (Exception ex)
                {
                    Program.DisplayError(ex);
                }
            }

            if (check)
            {
                _background.ReportProgress(4, CheckResult.Ok("Connecting to activation server is possible."));
            }
            else
            {
                _background.ReportProgress(4, CheckResult.Fail("Connecting to activation server is not possible."));
            }

            return check;
        }

        /// <summary>
        /// Both adding and approving items are required, and either one missing fails the step.
        /// An ExecuteQuery error fails the row and ends the worker with CanProceed still false;
        /// Background_RunWorkerCompleted shows it.
        /// </summary>
        private bool CheckAdmin()
        {
            _background.ReportProgress(3, CheckResult.Check("Checking whether administrative access is possible..."));

            // Catalog 121 is loaded with only its EffectiveBasePermissions, and ExecuteQuery sends
            // that request to the server.
            var solutions = Context.Site.GetCatalog(121);
            Context.Load(solutions, s => s.EffectiveBasePermissions);
            
            try
            {
                Context.ExecuteQuery();
            }
            catch
            {
                _background.ReportProgress(3, CheckResult.Fail("Administrative access is not possible."));
                // Rethrowing ends DoWork at this point, so the online check never runs.
                throw;
            }

            var check = solutions.EffectiveBasePermissions.Has(PermissionKind.AddListItems)
                && solutions.EffectiveBasePermissions.Has(PermissionKind.ApproveItems);

            if (check)
            {
                _background.ReportProgress(3, CheckResult.Ok("Administrative access is possible."));
            }
            else
            {
                _background.ReportProgress(3, CheckResult.Fail("Administrative access is not possible."));
            }

            return check;
        }

        private bool CheckConnect()
        {
            _background.ReportProgress(2, CheckResult.Check("Checking whether SharePoint Server 2010 Connection is possible..."));

            try
            {
                // Loading the root web's Title just forces one round trip. Any exception is
                // caught, shown as a failed row and returned as false instead of thrown.
                var web = Context.Site.RootWeb;
                Context.Load(web, r => r.Title);

                Context.ExecuteQuery();

                _background.ReportProgress(2, CheckResult.Ok("SharePoint Server 2010 Connection is possible."));

                return true;
            }
            catch
            {
                _background.ReportProgress(2, CheckResult.Fail("SharePoint Server 2010 Connection is not possible."));

                return false;
            }
        }

        private bool CheckClient()
        {
            _background.ReportProgress(1, CheckResult.Check("Checking whether SharePoint 2010 Client API is available..."));

            // This step makes no test and always succeeds.
            _background.ReportProgress(1, CheckResult.Ok("SharePoint 2010 Client API is available."));

            return true;
        }

        protected virtual void OnCheckCompleted(EventArgs args)
        {
            var handler = CheckCompleted;
            if (handler != null)
            {
                handler(this, args);
            }
        }

        private void Background_DoWork(object sender, DoWorkEventArgs e)
        {
            CanProceed = false;

            // && short-circuits, so each check runs only if all earlier checks passed, and rows
            // after a failure stay blank.
            if (CheckClient()
                && CheckConnect()
                && CheckAdmin()
                && CheckOnline())
            {
                CanProceed = true;
            }
        }

        private void Background_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            var index = e.ProgressPercentage;
            var state = (CheckResult)e.UserState;

            // Values outside 1 to 4 are ignored.
            switch (index)
            {
                case 1: _clientBox.Image = state.Icon; _clientLabel.Text = state.Message; break;
                case 2: _connectBox.Image = state.Icon; _connectLabel.Text = state.Message; break;
                case 3: _adminBox.Image = state.Icon; _adminLabel.Text = state.Message; break;
                case 4: _onlineBox.Image = state.Icon; _onlineLabel.Text = state.Message; break;
                default: return;
            }
        }

        /// <summary>
        /// Raised even when DoWork threw, so handlers should read CanProceed. The error is shown first.
        /// </summary>
        private void Background_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                Program.DisplayError(e.Error);
            }

            OnCheckCompleted(EventArgs.Empty);
        }
    }
}
