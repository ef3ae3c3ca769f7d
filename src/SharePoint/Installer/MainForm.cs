/*
 * Drives the installer wizard through the handlers wired up in InitializeComponent. It passes the
 * target panel's Context to the requirements panel when that page shows, and to the deployment
 * panel once a key is entered, so the target page must succeed first. The requirements and
 * deployment pages lock Next, Back and Cancel while their work runs, and the panels' completion
 * events unlock them again. The Licensing only check box sets the Program flags and the window
 * title.
 */
namespace Renrivan.Licensing.SharePoint.Installer
{
    #region Using Directives

    using System;
    using System.Windows.Forms;
    using System.Reflection;

    #endregion Using Directives

    /// <summary>
    /// Represents the main form of the installer program.
    /// </summary>
    public partial class MainForm : Form
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="MainForm"/> class.
        /// </summary>
        public MainForm()
        {
            this.InitializeComponent();
            _noDeploy.Checked = Program.NoDeployment;
            // Appends the file version to the label's initial "v". It reads element 0, so the
            // assembly must carry an AssemblyFileVersionAttribute.
            _version.Text += (typeof(MainForm).Assembly.GetCustomAttributes(typeof(AssemblyFileVersionAttribute), false)[0] as AssemblyFileVersionAttribute).Version;
        }
        #endregion Constructors

        #region Proxy Page

        private void ProxyPage_BeforeMoveNext(object sender, System.ComponentModel.CancelEventArgs e)
        {
            _proxyPanel.ApplySettings();
        }

        #endregion Proxy Page

        #region Target Page

        private void TargetPage_BeforeMoveNext(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                _targetPanel.ApplySettings();
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message, "RENRIVAN Deployment Toolkit", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                // Cancelling keeps the user on the target page until the settings apply without
                // error.
                e.Cancel = true;
            }
        }
        #endregion Target Page

        #region Requirements Page

        private void RequirementsPage_BeforeDisplay(object sender, System.EventArgs e)
        {
            // The locks are set before the page shows, so the user can't leave while the check
            // started in AfterDisplay runs. RequirementsPanel_CheckCompleted lifts them.
            _requirementsPage.AllowMoveNext = false;
            _requirementsPage.AllowMovePrevious = false;
            _requirementsPage.AllowCancel = false;
        }

        private void RequirementsPage_AfterDisplay(object sender, System.EventArgs e)
        {
            _requirementsPanel.Context = _targetPanel.Context;
            _requirementsPanel.DoCheck();
        }

        private void RequirementsPanel_CheckCompleted(object sender, EventArgs e)
        {
            // Next opens only if the check allows it, but Back and Cancel open either way so the
            // user can leave a failed check.
            _requirementsPage.AllowMoveNext = _requirementsPanel.CanProceed;
            _requirementsPage.AllowMovePrevious = true;
            _requirementsPage.AllowCancel = true;
        }

        #endregion

        #region License Page

        private void LicensePanel_EnterKeyCompleted(object sender, EventArgs e)
        {
            // The values are copied at this moment, so the deployment panel gets the license data
            // and context as they were when the key was entered.
            _deploymentPanel.LicenseData = _licensePanel.LicenseData;
            _deploymentPanel.Context = _targetPanel.Context;
            _licensePage.AllowMoveNext = true;
        }

        #endregion License Page

        #region Deployment Page

        private void DeploymentPage_AfterDisplay(object sender, EventArgs e)
        {
            _deploymentPanel.DoDeployment();
        }

        private void DeploymentPanel_SetupStatusChanged(object sender, EventArgs e)
        {
            _deploymentPage.Text = string.Format("Package deployment ({0})", _deploymentPanel.SetupStatus);
        }

        private void DeploymentPanel_SetupCompleted(object sender, EventArgs e)
        {
            // Back stays disabled after deployment, and only Next and Cancel are reopened.
            _deploymentPage.AllowMoveNext = true;
            _deploymentPage.AllowCancel = true;
        }

        #endregion Deployment Page

        #region Wizard

        private void Wizard_Cancel(object sender, EventArgs e)
        {
            this.Close();
        }

        private void Wizard_Finish(object sender, EventArgs e)
        {
            this.Close();
        }

        private void NoDeploy_CheckedChanged(object sender, EventArgs e)
        {
            Program.NoDeployment = _noDeploy.Checked;

            if (Program.NoDeployment)
            {
                this.Text = "RENRIVAN Deployment Toolkit 2010b [no-deploy]";

                // Holding Ctrl and Shift while ticking the box also sets DoUninstall. The mask
                // test needs both keys down and ignores extra modifiers such as Alt.
                Keys keys = Keys.Shift | Keys.Control;
                Program.DoUninstall = ((ModifierKeys & keys) == keys);
                if (Program.DoUninstall)
                {
                    this.Text = "RENRIVAN Deployment Toolkit 2010b [no-deploy | do-retract]";
                }
            }
            else
            {
                // Unticking clears DoUninstall, so the retract flag can't outlast no-deploy mode.
                this.Text = "RENRIVAN Deployment Toolkit 2010b";
                Program.DoUninstall = false;
            }

            this.Refresh();
        }

        #endregion Wizard
    }
}
