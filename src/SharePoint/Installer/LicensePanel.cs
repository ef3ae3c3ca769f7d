/*
 * Validates a typed license key against the activation service without blocking the UI. Once the
 * masked box is full, it locks input and hands the text to a background worker, which calls
 * LoadLicense. The completion handler then accepts the key, flags an unsupported platform, or
 * rejects it; the last two outcomes re-enable input. On success it stores the returned
 * LicenseData, shows the server's copy of the key and raises EnterKeyCompleted.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Renrivan.Licensing.SharePoint.Installer.Properties;

namespace Renrivan.Licensing.SharePoint.Installer
{
    public partial class LicensePanel : UserControl
    {
        public event EventHandler<EventArgs> EnterKeyCompleted;

        public LicenseData LicenseData { get; private set; }

        public LicensePanel()
        {
            InitializeComponent();
        }

        private void LicenseText_TextChanged(object sender, EventArgs e)
        {
            if (_licenseText.MaskFull)
            {
                // Disabling the box stops the user from editing while the worker is busy; a second
                // RunWorkerAsync during a run would throw.
                _licenseText.Enabled = false;
                _licenseBox.Image = Resources.CheckIcon;
                _licenseLabel.Text = "Validating key...";
                _background.RunWorkerAsync(_licenseText.Text);
            }
            else
            {
                _licenseBox.Image = null;
                _licenseLabel.Text = "";
            }
        }

        protected virtual void OnEnterKeyCompleted(EventArgs args)
        {
            var handler = EnterKeyCompleted;
            if (handler != null)
            {
                handler(this, args);
            }
        }
        
        private void Background_DoWork(object sender, DoWorkEventArgs e)
        {
            var key = (string)e.Argument;

            using (var client = new ActivationClient())
            {
                e.Result = client.LoadLicense(key);
            }
        }

        private void Background_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // A null result is shown as an invalid key, and the user can type again.
            if (e.Result != null)
            {
                if (SupportedPlatform((LicenseData)e.Result))
                {
                    _licenseBox.Image = Resources.OkIcon;
                    _licenseLabel.Text = "Key is valid.";

                    LicenseData = (LicenseData)e.Result;
                    _licenseText.Text = LicenseData.Key;

                    OnEnterKeyCompleted(EventArgs.Empty);
                }
                else
                {
                    _licenseBox.Image = Resources.WarnIcon;
                    _licenseLabel.Text = "Platform is not valid.";

                    _licenseText.Enabled = true;
                }
            }
            else
            {
                _licenseBox.Image = Resources.FailIcon;
                _licenseLabel.Text = "Key is not valid.";

                _licenseText.Enabled = true;
            }
        }

        private static bool SupportedPlatform(LicenseData data)
        {
            // Every package must target SharePoint2010b, so one package on any other platform
            // rejects the license. An empty package list passes.
            foreach (var package in data.Packages)
            {
                if (package.Platform != PackagePlatform.SharePoint2010b)
                    return false;
            }
            return true;
        }
    }
}
