namespace Renrivan.Licensing.SharePoint.Installer {
    partial class DeploymentPanel {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        private void InitializeComponent() {
            this._progress = new System.Windows.Forms.ProgressBar();
            this._background = new System.ComponentModel.BackgroundWorker();
            this._progressLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // _progress
            // 
            this._progress.Location = new System.Drawing.Point(23, 78);
            this._progress.Name = "_progress";
            this._progress.Size = new System.Drawing.Size(400, 23);
            this._progress.TabIndex = 1;
            // 
            // _background
            // 
            this._background.WorkerReportsProgress = true;
            this._background.DoWork += new System.ComponentModel.DoWorkEventHandler(this.Background_DoWork);
            this._background.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.Background_ProgressChanged);
            this._background.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.Background_RunWorkerCompleted);
            // 
            // _progressLabel
            // 
            this._progressLabel.Location = new System.Drawing.Point(20, 104);
            this._progressLabel.Name = "_progressLabel";
            this._progressLabel.Size = new System.Drawing.Size(403, 23);
            this._progressLabel.TabIndex = 2;
            this._progressLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // DeploymentPanel
            // 
            this.Controls.Add(this._progressLabel);
            this.Controls.Add(this._progress);
            this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "DeploymentPanel";
            this.Size = new System.Drawing.Size(446, 204);
            this.ResumeLayout(false);
        }
        #endregion

        private System.Windows.Forms.ProgressBar _progress;
        private System.ComponentModel.BackgroundWorker _background;
        private System.Windows.Forms.Label _progressLabel;
    }
}
