/*
 * Runs a deployment on a BackgroundWorker in three stages. DoActivation requests and stores a key
 * for each licensed package, DoDownload fetches the licensed files into a freshly emptied local
 * folder, and DoInstall replaces each file in a site catalog and uploads the manuals into a
 * document library. LicenseData and Context must be set before DoDeployment starts the worker.
 * Worker code reports through ReportProgress: text with 0 updates the label, text with -1 sets
 * SetupStatus and raises SetupStatusChanged, and a call without text advances the bar.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using Microsoft.SharePoint.Client;
using Renrivan.SharePoint.Licensing;
using System.Collections.Generic;

namespace Renrivan.Licensing.SharePoint.Installer {
    public partial class DeploymentPanel : UserControl {
        #region Properties
        public event EventHandler<EventArgs> SetupStatusChanged;
        public event EventHandler<EventArgs> SetupCompleted;

        public string SetupStatus { get; private set; }
        public LicenseData LicenseData { get; set; }
        public ClientContext Context { get; set; }
        public List<Guid> TargetIds { get; private set; }
        #endregion

        #region Constructors
        public DeploymentPanel() {
            InitializeComponent();

            TargetIds = new List<Guid>();
        }
        #endregion

        #region Methods

        #region Public Members
        public void DoDeployment()
        {
            _progress.Minimum = 0;
            // The maximum counts one step for activation, three per file (download, retract,
            // deploy) and one per manual. For example, two files and one manual give 1 + 6 + 1 = 8
            // steps.
            _progress.Maximum = 1 + (LicenseData.Files.Count * 3) + LicenseData.Manuals.Count;
            _progress.Step = 1;

            _background.RunWorkerAsync();
        }
        #endregion

        #region Private - Bootstrap (DoWork)
        private void DoInstall(string directory)
        {
            foreach (var file in LicenseData.Files)
            {
                // retract previous version if exists
                DoInstall_RetractOld(directory, file);
                _background.ReportProgress(1);

                // deploy new
                DoInstall_DeployNew(directory, file);
                _background.ReportProgress(1);
            }

            FolderCollection folders = Context.Site.RootWeb.Folders;

            // The manuals go into the root web's RenrivanManuals folder. If it is absent, a
            // document library with that URL is created and its root folder is used.
            var folderQuery = Context.LoadQuery(folders.Where(f => f.Name == "RenrivanManuals"));
            Context.ExecuteQuery();

            Folder foundFolder = null;
            if (folderQuery.Count() == 0)
            {
                // create it!
                ListCreationInformation listCreationInfo = new ListCreationInformation();
                listCreationInfo.Title = "RENRIVAN User Manuals";
                listCreationInfo.Url = "RenrivanManuals";
                listCreationInfo.TemplateFeatureId = new Guid("00BFEA71-E717-4E80-AA17-D0C71B360101");
                listCreationInfo.TemplateType = 101; // Library - Document 
                listCreationInfo.DocumentTemplateType = 100; // Legacy doc
                listCreationInfo.QuickLaunchOption = QuickLaunchOptions.Off; // no QuickLaunch node in the browse pane

                var listCreated = Context.Site.RootWeb.Lists.Add(listCreationInfo);
                foundFolder = listCreated.RootFolder;
                Context.Load(foundFolder);
                // This round trip creates the library on the server before any manual is added to
                // its root folder.
                Context.ExecuteQuery();
            }
            else
            {
                foundFolder = folderQuery.First();
            }

            foreach (var manual in LicenseData.Manuals)
            {
                DoInstall_LoadManual(foundFolder, manual);
                _background.ReportProgress(1);
            }

            // In no-deployment mode no files are uploaded, so the download folder is opened in the
            // shell instead. The path is quoted so that spaces stay part of one argument.
            if (Program.NoDeployment)
            {
                ProcessStartInfo toExplore = new ProcessStartInfo("\"" + directory + "\"");
                toExplore.UseShellExecute = true;

                Process.Start(toExplore);
            }
        }

        private void DoInstall_LoadManual(Folder manuals, ManualData manual)
        {
            // In no-deployment mode this label text is the only thing reported, yet the caller
            // still steps the bar once per manual.
            _background.ReportProgress(0, string.Format("...fetching manual {0}.", manual.Name));

            if (!Program.NoDeployment)
            {
                byte[] data = null;
                var uri = new Uri(ActivationClient.DownloadAddress, manual.Name);

                using (var client = new WebClient())
                {
                    client.Headers.Add("X-LicenseKey", this.LicenseData.Key);
                    data = client.DownloadData(uri);
                }

                var file = manuals.Files.Add(new FileCreationInformation()
                {
                    Url = manual.Name,
                    Content = data,
                    Overwrite = true
                });

                ListItem item = file.ListItemAllFields;
                Context.Load(item);
                // The first round trip uploads the file and loads its list item. The second sends
                // the Title change, which item.Update queues.
                Context.ExecuteQuery();

                item["Title"] = manual.Description;
                item.Update();
                Context.ExecuteQuery();
            }
        }

        private void DoInstall_DeployNew(string directory, FileData file)
        {
            _background.ReportProgress(0, string.Format("...deploying {0}.", file.Name));

            if (!Program.NoDeployment) {
                var fileName = GetPathInDirectory(directory, file.Name);

                var fileCollection = Context.Site.GetCatalog(121).RootFolder.Files;
                var fileCreationInfo = new FileCreationInformation();
                fileCreationInfo.Content = System.IO.File.ReadAllBytes(fileName);
                // Overwrite lets a file replace one of the same name, though DoInstall_RetractOld
                // has already deleted any match.
                fileCreationInfo.Overwrite = true;
                fileCreationInfo.Url = file.Name;

                fileCollection.Add(fileCreationInfo);
                Context.ExecuteQuery();
            }
        }

        private void DoInstall_RetractOld(string directory, FileData file)
        {
            // Retraction also runs in no-deployment mode when Program.DoUninstall is set, so
            // gallery files are deleted without new ones being uploaded.
            if (!Program.NoDeployment || Program.DoUninstall) {
                _background.ReportProgress(0, string.Format("...retracting {0}.", file.Name));

                // Removes the earlier upload of that name from the solution gallery, if there is one.
                var fileQuery = Context.LoadQuery(Context.Site.GetCatalog(121).RootFolder.Files.Where(f => f.Name == file.Name));
                Context.ExecuteQuery();

                foreach (var oldFile in fileQuery) {
                    oldFile.DeleteObject();
                }

                // DeleteObject only queues each delete; this second round trip sends them.
                Context.ExecuteQuery();
            }
        }

        private static string GetPathInDirectory(string directory, string name)
        {
            // The base ends in exactly one separator, so a sibling such as C:\d2 cannot pass as
            // being inside C:\d. Example: directory C:\d with name a.wsp gives C:\d\a.wsp. The
            // name ..\x.wsp resolves to C:\x.wsp and is rejected, as is any rooted name, since
            // Path.Combine then returns the name itself.
            string basePath = Path.GetFullPath(directory).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(Path.Combine(basePath, name));

            if (!fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase)) {
                throw new InvalidOperationException(string.Format("Invalid file name {0}.", name));
            }

            return fullPath;
        }

        private string DoDownload()
        {
            string directory = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            directory = Path.Combine(directory, "RENRIVAN Deployment Toolkit 2010b");

            // Deleting and recreating the folder leaves only this run's files, so DoInstall reads
            // no leftovers from an earlier run.
            if (Directory.Exists(directory)) {
                Directory.Delete(directory, true);
            }

            Directory.CreateDirectory(directory);

            foreach(FileData file in LicenseData.Files) {
                _background.ReportProgress(0, string.Format("...downloading {0}.", file.Name));

                var uri = new Uri(ActivationClient.DownloadAddress, file.Name);
                string target = GetPathInDirectory(directory, file.Name);

                using (WebClient client = new WebClient()) {
                    client.Headers.Add("X-LicenseKey", this.LicenseData.Key);
                    client.DownloadFile(uri, target);
                }

                _background.ReportProgress(1);
            }

            return directory;
        }

        private void DoActivation() {
            BoxActivationProvider license = new BoxActivationProvider(Context);

            foreach(PackageData package in LicenseData.Packages) {
                _background.ReportProgress(0, string.Format("...activating {0}.", package.Name));
                using (var client = new ActivationClient()) {
                    var data = license.LoadData(package.Identifier);
                    var keyText = client.CreateActivationKey(this.LicenseData.Key, data);

                    // A null key text stops the whole worker, and RunWorkerCompleted then rethrows
                    // the error wrapped as a deployment failure.
                    if (keyText == null) {
                        throw new ApplicationException("Activation denied.");
                    }

                    license.SaveActivation(package.Identifier, this.LicenseData.ValidUntil, ActivationKey.Parse(keyText));
                }
            }

            // One step covers all packages, matching the single activation step in the bar's
            // maximum.
            _background.ReportProgress(1);
        }
        #endregion

        #region Protected Members
        protected virtual void OnSetupStatusChanged(EventArgs e) {
            if (SetupStatusChanged != null) {
                SetupStatusChanged(this, e);
            }
        }

        protected virtual void OnSetupCompleted(EventArgs e) {
            if (SetupCompleted != null) {
                SetupCompleted(this, e);
            }
        }
        #endregion
        #endregion

        #region Event Handlers
        private void Background_DoWork(object sender, DoWorkEventArgs e) {
            _background.ReportProgress(-1, "activating license...");
            // Order matters: DoDownload returns the folder that DoInstall reads, and any exception
            // skips the remaining stages.
            DoActivation();

            _background.ReportProgress(-1, "downloading packages...");
            string directory = DoDownload();

            _background.ReportProgress(-1, "installing packages...");
            DoInstall(directory);

            _background.ReportProgress(-1, "done");
        }

        private void Background_ProgressChanged(object sender, ProgressChangedEventArgs e) {
            string state = e.UserState as string;

            if (state != null) {
                // Text with 0 is a detail line for the label; text with any other value, -1 here,
                // becomes the overall SetupStatus.
                if (e.ProgressPercentage == 0) {
                    _progressLabel.Text = state;
                }
                else {
                    SetupStatus = state;
                    OnSetupStatusChanged(EventArgs.Empty);
                }
            }
            else {
                // Calls without text, such as ReportProgress(1), only step the bar; the number
                // passed is not used as a percentage.
                _progress.PerformStep();
            }
        }

        private void Background_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e) {
            if (e.Error != null) {
                // A failure in any stage surfaces here as an ApplicationException wrapping the
                // worker's error, and SetupCompleted is then not raised.
                throw new ApplicationException("Deployment failed.", e.Error);
            }

            _progressLabel.Text = "";

            OnSetupCompleted(EventArgs.Empty);
        }
        #endregion
    }
}
