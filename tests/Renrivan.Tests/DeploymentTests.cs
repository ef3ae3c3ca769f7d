/*
 * Drives DeploymentPanel runs to their end and checks what they leave in the solution gallery and
 * the RenrivanManuals folder, through a ClientContext from Ui.Site(). Deploy sets Program's two
 * switches, installs Program's exception context, and records each status the panel reports in
 * _statuses. It waits until SetupCompleted is raised or an exception reaches
 * Application.ThreadException, then restores the switches and the synchronization context. Find,
 * InGallery and PutInGallery read and arrange the gallery before and after a run. The tests cover
 * a full upload, a refused activation, a retraction, a licensing-only run and a download that is
 * missing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using Microsoft.SharePoint.Client;
using Renrivan.Licensing.SharePoint;
using Renrivan.Licensing.SharePoint.Installer;
using Xunit;

namespace Renrivan.Tests
{
    /// <summary>
    /// The licensing stand-in refuses every key, so each run starts behind the licence check, with
    /// the LicenseData that the licence page would hand on.
    /// </summary>
    public class DeploymentTests
    {
        /// <summary>
        /// Collects every SetupStatus the panel reports during a test, in order;
        /// DeploymentUploadsSolutionsAndManuals clears it before each of its two runs.
        /// </summary>
        private readonly List<string> _statuses = new List<string>();

        private static LicenseData License(params string[] files)
        {
            var license = new LicenseData { Key = "AAAAA-BBBBB-CCCCC-DDDDD-EEEEE-FFFFF" };
            foreach (var file in files)
            {
                // Each FileData holds only a name, which the run must find among the downloads; an
                // unknown name fails the run, as AFileMissingFromTheDownloadsFailsTheRun expects.
                license.Files.Add(new FileData { Name = file });
            }

            return license;
        }

        private static LicenseData FullLicense()
        {
            var license = License("RenrivanSolution1.wsp", "RenrivanSolution2.wsp");
            license.Manuals.Add(new ManualData { Name = "RenrivanManual1.pdf", Description = "First manual" });
            license.Manuals.Add(new ManualData { Name = "RenrivanManual2.pdf", Description = "Second manual" });
            return license;
        }

        /// <summary>
        /// Runs a deployment to its end through the context that Program installs: null once
        /// SetupCompleted is raised with the bar full, else the exception that reached
        /// Application.ThreadException.
        /// </summary>
        private Exception Deploy(LicenseData license, bool noDeployment = false, bool doUninstall = false)
        {
            Program.NoDeployment = noDeployment;
            Program.DoUninstall = doUninstall;
            // Saved so that finally can put it back after Program.ThreadExceptionContext.Install,
            // together with WindowsFormsSynchronizationContext.AutoInstall, so the next test
            // starts from the same thread state.
            var previous = SynchronizationContext.Current;
            Exception error = null;
            // An exception reaching Application.ThreadException ends the wait and becomes the
            // return value; the handler is removed in finally so it cannot record a later test's
            // errors.
            ThreadExceptionEventHandler report = (sender, e) => error = e.Exception;
            Application.ThreadException += report;
            try
            {
                Program.ThreadExceptionContext.Install();
                using (var panel = new DeploymentPanel { LicenseData = license, Context = Ui.Site() })
                {
                    var completed = false;
                    panel.SetupStatusChanged += (sender, e) => _statuses.Add(panel.SetupStatus);
                    panel.SetupCompleted += (sender, e) => completed = true;
                    panel.DoDeployment();
                    // Either outcome ends the wait, so a failing run returns its exception instead
                    // of waiting for a completion that never comes.
                    Ui.WaitFor(() => completed || error != null);

                    var progress = Ui.Field<ProgressBar>(panel, "_progress");
                    // A run that reports no error must leave the _progress bar at its Maximum.
                    Assert.True(error != null || progress.Value == progress.Maximum);
                    return error;
                }
            }
            finally
            {
                Application.ThreadException -= report;
                WindowsFormsSynchronizationContext.AutoInstall = true;
                SynchronizationContext.SetSynchronizationContext(previous);
                // Both switches are reset so that a noDeployment or doUninstall run cannot carry
                // over into the next test.
                Program.NoDeployment = Program.DoUninstall = false;
            }
        }

        private static File Find(ClientContext site, FileCollection files, string name)
        {
            // The name filter goes into LoadQuery, so ExecuteQuery brings back only matching
            // files; SingleOrDefault then gives null for no match and throws if several match.
            var found = site.LoadQuery(files.Where(f => f.Name == name));
            site.ExecuteQuery();
            return found.SingleOrDefault();
        }

        private static bool InGallery(string name)
        {
            using (var site = Ui.Site())
            {
                // GetCatalog(121) selects the solution gallery by its list template type.
                return Find(site, site.Site.GetCatalog(121).RootFolder.Files, name) != null;
            }
        }

        private static void PutInGallery(string name, bool present)
        {
            using (var site = Ui.Site())
            {
                var files = site.Site.GetCatalog(121).RootFolder.Files;
                var file = Find(site, files, name);
                if (present && file == null)
                {
                    // A one-byte body is enough, since InGallery checks only the name.
                    files.Add(new FileCreationInformation { Url = name, Content = new byte[] { 1 } });
                }
                else if (!present && file != null)
                {
                    file.DeleteObject();
                }

                // The queued add or delete is sent here; for example, with present false and the
                // file found, only the DeleteObject is sent, and with nothing queued the call
                // sends no change.
                site.ExecuteQuery();
            }
        }

        private static void ForRunEnd(Exception error)
        {
            // The last step of a run without deployment opens the download folder, which Mono here
            // cannot do.
            Assert.True(error == null || error.InnerException is Win32Exception, Convert.ToString(error));
        }

        [Fact]
        public void DeploymentUploadsSolutionsAndManuals()
        {
            // The second run deploys over the files left by the first and must still go from
            // "activating license..." to "done".
            for (var run = 0; run < 2; run++)
            {
                _statuses.Clear();
                Assert.Null(Deploy(FullLicense()));
                Assert.Equal("activating license...", _statuses.First());
                Assert.Equal("done", _statuses.Last());
            }

            Assert.True(InGallery("RenrivanSolution1.wsp"));
            Assert.True(InGallery("RenrivanSolution2.wsp"));
            using (var site = Ui.Site())
            {
                // The manuals are looked up in a root web folder named RenrivanManuals, where each
                // file's list item Title must hold that manual's description.
                var folders = site.LoadQuery(site.Site.RootWeb.Folders.Where(f => f.Name == "RenrivanManuals"));
                site.ExecuteQuery();
                var manuals = folders.Single().Files;
                foreach (var manual in FullLicense().Manuals)
                {
                    var item = Find(site, manuals, manual.Name).ListItemAllFields;
                    site.Load(item);
                    site.ExecuteQuery();
                    Assert.Equal(manual.Description, item["Title"]);
                }
            }
        }

        [Fact]
        public void RefusedActivationStopsTheRunBeforeAnyDownload()
        {
            var license = FullLicense();
            // A SharePoint2010b package makes the run ask for activation; the refusal must stop
            // the run inside an ApplicationException before any package download is reported.
            license.Packages.Add(new PackageData { Identifier = "Renrivan.Package", Name = "Package", Platform = PackagePlatform.SharePoint2010b });

            var error = Deploy(license);

            Assert.Equal("Deployment failed.", Assert.IsType<ApplicationException>(error).Message);
            Assert.Equal("Activation denied.", error.InnerException.Message);
            Assert.DoesNotContain("downloading packages...", _statuses);
        }

        [Fact]
        public void RetractRemovesEarlierSolutionsAndUploadsNothing()
        {
            // The gallery starts with Solution1 present and Solution2 absent, so the retraction
            // must remove the first and cope with the second already being gone.
            PutInGallery("RenrivanSolution1.wsp", true);
            PutInGallery("RenrivanSolution2.wsp", false);

            ForRunEnd(Deploy(FullLicense(), noDeployment: true, doUninstall: true));

            Assert.False(InGallery("RenrivanSolution1.wsp"));
            Assert.False(InGallery("RenrivanSolution2.wsp"));
        }

        [Fact]
        public void LicensingOnlyLeavesTheGalleryAlone()
        {
            PutInGallery("RenrivanSolution1.wsp", true);
            PutInGallery("RenrivanSolution2.wsp", false);

            // Without doUninstall, a noDeployment run must leave the same arrangement as it found
            // it.
            ForRunEnd(Deploy(FullLicense(), noDeployment: true));

            Assert.True(InGallery("RenrivanSolution1.wsp"));
            Assert.False(InGallery("RenrivanSolution2.wsp"));
        }

        [Fact]
        public void AFileMissingFromTheDownloadsFailsTheRun()
        {
            // The only file named is one the downloads lack, so the run must fail with a
            // WebException inside an ApplicationException and leave that name out of the gallery.
            var error = Deploy(License("RenrivanMissing.wsp"));

            Assert.IsType<ApplicationException>(error);
            Assert.IsType<WebException>(error.InnerException);
            Assert.False(InGallery("RenrivanMissing.wsp"));
        }
    }
}
