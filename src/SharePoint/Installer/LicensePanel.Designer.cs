using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Renrivan.Licensing.SharePoint.Installer
{
    partial class LicensePanel
    {
        private IContainer components;
        private MaskedTextBox _licenseText;
        private Label _licenseLabel;
        private Label _licenseBox;
        private BackgroundWorker _background;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            _licenseText = new MaskedTextBox();
            _licenseLabel = new Label();
            _licenseBox = new Label();
            _background = new BackgroundWorker();
            SuspendLayout();

            _licenseText.AllowPromptAsInput = false;
            _licenseText.AsciiOnly = true;
            _licenseText.Font = new Font("Courier New", 11.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            _licenseText.Location = new Point(43, 79);
            _licenseText.Mask = "AAAAA-AAAAA-AAAAA-AAAAA-AAAAA-AAAAA";
            _licenseText.Name = "_licenseText";
            _licenseText.Size = new Size(322, 24);
            _licenseText.TabIndex = 0;
            _licenseText.TextChanged += LicenseText_TextChanged;

            _licenseLabel.Location = new Point(43, 106);
            _licenseLabel.Name = "_licenseLabel";
            _licenseLabel.Size = new Size(322, 24);
            _licenseLabel.TabIndex = 2;
            _licenseLabel.TextAlign = ContentAlignment.MiddleRight;

            _licenseBox.Location = new Point(371, 75);
            _licenseBox.Name = "_licenseBox";
            _licenseBox.Size = new Size(32, 32);
            _licenseBox.TabIndex = 3;

            _background.DoWork += Background_DoWork;
            _background.RunWorkerCompleted += Background_RunWorkerCompleted;

            Controls.Add(_licenseBox);
            Controls.Add(_licenseLabel);
            Controls.Add(_licenseText);
            Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            Name = "LicensePanel";
            Size = new Size(446, 204);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
