/*
 * Drives the installer's wizard form and panels directly: private controls are set through
 * Ui.Field reflection, then labels, static flags and the objects each panel builds are asserted.
 * The proxy test changes the process-wide WebRequest.DefaultWebProxy and restores it in finally.
 * Requirement checks run asynchronously, so Check pumps messages until CheckCompleted fires before
 * any panel state is read. Tests that connect expect the SharePoint server at Ui.SiteUrl to accept
 * the administrator password and refuse others.
 */
using System;
using System.Net;
using System.Reflection;
using System.Windows.Forms;
using Divelements.WizardFramework;
using Microsoft.SharePoint.Client;
using Renrivan.Licensing;
using Renrivan.Licensing.SharePoint.Installer;
using Xunit;

namespace Renrivan.Tests
{
    public class InstallerTests
    {
        [Fact]
        public void MainFormOpensOnTheWelcomePageAndTogglesLicensingOnly()
        {
            // NoDeployment is static and outlives other tests in the process, so it is cleared
            // first.
            Program.NoDeployment = false;
            using (var form = new MainForm())
            {
                // Show is needed because an unshown form reports every child control as not
                // visible.
                form.Show();
                Assert.True(Ui.Field<IntroductionPage>(form, "_introductionPage").Visible);
                Assert.False(Ui.Field<WizardPage>(form, "_proxyPage").Visible);

                var version = typeof(MainForm).Assembly.GetCustomAttribute<AssemblyFileVersionAttribute>().Version;
                Assert.Equal("v" + version, Ui.Field<Label>(form, "_version").Text);

                var noDeploy = Ui.Field<CheckBox>(form, "_noDeploy");
                // Checking the box must set the static flag and add a suffix to the title, and
                // clearing it must undo both.
                noDeploy.Checked = true;
                Assert.True(Program.NoDeployment);
                Assert.Equal("RENRIVAN Deployment Toolkit 2010b [no-deploy]", form.Text);

                noDeploy.Checked = false;
                Assert.False(Program.NoDeployment);
                Assert.Equal("RENRIVAN Deployment Toolkit 2010b", form.Text);
            }
        }

        [Fact]
        public void ProxyPageAppliesCustomOrSystemProxy()
        {
            // DefaultWebProxy is shared by every request in the process, so it is saved here and
            // restored in finally.
            var saved = WebRequest.DefaultWebProxy;
            try
            {
                using (var panel = new ProxyPanel())
                {
                    Ui.Field<CheckBox>(panel, "_useProxy").Checked = true;
                    Ui.Field<TextBox>(panel, "_addressText").Text = "http://proxy.contoso.example:8080/";
                    Ui.Field<TextBox>(panel, "_userNameText").Text = @"CONTOSO\jdoe";
                    Ui.Field<TextBox>(panel, "_passwordText").Text = "secret";
                    panel.ApplySettings();

                    var proxy = Assert.IsType<WebProxy>(WebRequest.DefaultWebProxy);
                    Assert.Equal(new Uri("http://proxy.contoso.example:8080/"), proxy.Address);
                    var credential = Assert.IsType<NetworkCredential>(proxy.Credentials);
                    Assert.Equal("CONTOSO", credential.Domain);
                    Assert.Equal("jdoe", credential.UserName);
                    Assert.Equal("secret", credential.Password);

                    // Unchecking the box empties the fields, so ApplySettings drops the custom
                    // address and falls back to CredentialCache.DefaultCredentials.
                    Ui.Field<CheckBox>(panel, "_useProxy").Checked = false;
                    Assert.Equal("", Ui.Field<TextBox>(panel, "_addressText").Text);
                    Assert.Equal("", Ui.Field<TextBox>(panel, "_userNameText").Text);
                    panel.ApplySettings();

                    Assert.False(WebRequest.DefaultWebProxy is WebProxy && ((WebProxy)WebRequest.DefaultWebProxy).Address == proxy.Address);
                    Assert.Same(CredentialCache.DefaultCredentials, WebRequest.DefaultWebProxy.Credentials);
                }
            }
            finally
            {
                WebRequest.DefaultWebProxy = saved;
            }
        }

        [Fact]
        public void ConnectionPageBuildsTheContextFromItsFields()
        {
            using (var panel = new TargetPanel())
            {
                // With every field empty, ApplySettings must throw; ThrowsAny also accepts
                // subclasses such as ArgumentNullException.
                Assert.ThrowsAny<ArgumentException>(() => panel.ApplySettings());

                Ui.Field<TextBox>(panel, "_addressText").Text = Ui.SiteUrl;
                Ui.Field<TextBox>(panel, "_userNameText").Text = @"CONTOSO\administrator";
                Ui.Field<TextBox>(panel, "_passwordText").Text = "pass@word1";
                panel.ApplySettings();
                var credential = Assert.IsType<NetworkCredential>(panel.Context.Credentials);
                Assert.Equal("CONTOSO", credential.Domain);
                Assert.Equal("administrator", credential.UserName);

                var useForms = Ui.Field<CheckBox>(panel, "_useForms");
                var useClaims = Ui.Field<CheckBox>(panel, "_useClaims");
                useForms.Checked = true;
                panel.ApplySettings();
                Assert.Equal(ClientAuthenticationMode.FormsAuthentication, panel.Context.AuthenticationMode);
                Assert.Equal(@"CONTOSO\administrator", panel.Context.FormsAuthenticationLoginInfo.LoginName);
                Assert.Equal("pass@word1", panel.Context.FormsAuthenticationLoginInfo.Password);
                Assert.False(useClaims.Enabled);

                // The forms sign-in works against the stand-in.
                panel.Context.Load(panel.Context.Site.RootWeb);
                // A refused forms login would make ExecuteQuery throw and fail the test.
                panel.Context.ExecuteQuery();

                // In claims mode both credential fields are cleared and disabled, and the forms
                // box is disabled in turn.
                useForms.Checked = false;
                useClaims.Checked = true;
                Assert.False(Ui.Field<TextBox>(panel, "_userNameText").Enabled);
                Assert.Equal("", Ui.Field<TextBox>(panel, "_userNameText").Text);
                Assert.False(Ui.Field<TextBox>(panel, "_passwordText").Enabled);
                Assert.Equal("", Ui.Field<TextBox>(panel, "_passwordText").Text);
                Assert.False(useForms.Enabled);
            }
        }

        /// <summary>
        /// The handler is attached before DoCheck so an early completion is not missed; WaitFor
        /// fails the test after 60 seconds if CheckCompleted never fires.
        /// </summary>
        private static RequirementsPanel Check(ClientContext context)
        {
            var panel = new RequirementsPanel { Context = context };
            var completed = false;
            panel.CheckCompleted += (sender, e) => completed = true;
            panel.DoCheck();
            Ui.WaitFor(() => completed);
            return panel;
        }

        [Fact]
        public void RequirementsCheckPassesOnTheStandIns()
        {
            using (var panel = Check(Ui.Site()))
            {
                Assert.True(panel.CanProceed);
                Assert.Equal("Connecting to activation server is possible.", Ui.Field<Label>(panel, "_onlineLabel").Text);
            }
        }

        [Fact]
        public void RequirementsCheckStopsAtARefusedConnection()
        {
            // A wrong password fails the connection step, and the empty admin and online labels
            // show that the check stops there.
            using (var panel = Check(Ui.Site("wrong")))
            {
                Assert.False(panel.CanProceed);
                Assert.Equal("SharePoint Server 2010 Connection is not possible.", Ui.Field<Label>(panel, "_connectLabel").Text);
                Assert.True(string.IsNullOrEmpty(Ui.Field<Label>(panel, "_adminLabel").Text));
                Assert.True(string.IsNullOrEmpty(Ui.Field<Label>(panel, "_onlineLabel").Text));
            }
        }

        [Fact]
        public void RequirementsCheckShowsAFailedAdminQuery()
        {
            // The connection check passes; the admin query then meets a 401, as when rights are lost.
            var context = Ui.Site();
            var requests = 0;
            // ExecutingWebRequest fires before each request is sent, so swapping credentials on
            // the second request makes only that request fail.
            context.ExecutingWebRequest += (sender, e) =>
            {
                if (++requests == 2)
                    e.WebRequestExecutor.WebRequest.Credentials = new NetworkCredential("administrator", "wrong", "CONTOSO");
            };
            var errorShown = false;
            // The failed query opens a modal box titled Error that would block the check; this
            // timer keeps ticking inside the modal loop and closes it.
            using (var timer = new Timer { Interval = 50, Enabled = true })
            {
                timer.Tick += (sender, e) =>
                {
                    // It returns right after Close because closing a form changes
                    // Application.OpenForms during the loop.
                    foreach (Form box in Application.OpenForms)
                        if (box.Text == "Error") { errorShown = true; box.Close(); return; }
                };
                using (var panel = Check(context))
                {
                    Assert.False(panel.CanProceed);
                    Assert.Equal("Administrative access is not possible.", Ui.Field<Label>(panel, "_adminLabel").Text);
                    Assert.True(errorShown);
                    Assert.True(string.IsNullOrEmpty(Ui.Field<Label>(panel, "_onlineLabel").Text));
                }
            }
        }

        [Fact]
        public void LicensePageValidatesOnlyAFullKeyAndTheStandInRefusesIt()
        {
            using (var panel = new LicensePanel())
            {
                var entered = false;
                panel.EnterKeyCompleted += (sender, e) => entered = true;
                var text = Ui.Field<MaskedTextBox>(panel, "_licenseText");
                var label = Ui.Field<Label>(panel, "_licenseLabel");

                // A partial key leaves the label empty and the box enabled, so validation starts
                // only once the text holds a full key.
                text.Text = "ABCDE-FGH";
                Assert.Equal("", label.Text);
                Assert.True(text.Enabled);

                // The box stays disabled while the worker validates, so WaitFor uses its return to
                // enabled as the completion signal.
                text.Text = LicenseKey.NewKey().ToString();
                Assert.Equal("Validating key...", label.Text);
                Assert.False(text.Enabled);
                Ui.WaitFor(() => text.Enabled);

                // A refused key stores no license data and does not raise EnterKeyCompleted.
                Assert.Equal("Key is not valid.", label.Text);
                Assert.Null(panel.LicenseData);
                Assert.False(entered);
            }
        }
    }
}
