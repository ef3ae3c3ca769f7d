using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Renrivan.Licensing.SharePoint.Installer
{
    partial class RequirementsPanel
    {
        private IContainer components;
        private TableLayoutPanel _layout;
        private Label _clientLabel;
        private Label _connectLabel;
        private Label _adminLabel;
        private Label _onlineLabel;
        private BackgroundWorker _background;
        private Label _clientBox;
        private Label _connectBox;
        private Label _adminBox;
        private Label _onlineBox;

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
            _layout = new TableLayoutPanel();
            _clientLabel = new Label();
            _connectLabel = new Label();
            _adminLabel = new Label();
            _onlineLabel = new Label();
            _clientBox = new Label();
            _connectBox = new Label();
            _adminBox = new Label();
            _onlineBox = new Label();
            _background = new BackgroundWorker();
            _layout.SuspendLayout();
            SuspendLayout();

            var fill = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

            _layout.ColumnCount = 2;
            _layout.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 48F));
            _layout.ColumnStyles.Add(new ColumnStyle());
            _layout.Controls.Add(_clientLabel, 1, 0);
            _layout.Controls.Add(_connectLabel, 1, 1);
            _layout.Controls.Add(_adminLabel, 1, 2);
            _layout.Controls.Add(_onlineLabel, 1, 3);
            _layout.Controls.Add(_clientBox, 0, 0);
            _layout.Controls.Add(_connectBox, 0, 1);
            _layout.Controls.Add(_adminBox, 0, 2);
            _layout.Controls.Add(_onlineBox, 0, 3);
            _layout.Dock = DockStyle.Fill;
            _layout.Location = new Point(0, 0);
            _layout.Name = "_layout";
            _layout.RowCount = 4;
            _layout.RowStyles.Add(new RowStyle(SizeType.Percent, 25F));
            _layout.RowStyles.Add(new RowStyle(SizeType.Percent, 25F));
            _layout.RowStyles.Add(new RowStyle(SizeType.Percent, 25F));
            _layout.RowStyles.Add(new RowStyle(SizeType.Percent, 25F));
            _layout.Size = new Size(446, 204);
            _layout.TabIndex = 0;

            _clientLabel.Anchor = fill;
            _clientLabel.Location = new Point(51, 0);
            _clientLabel.Name = "_clientLabel";
            _clientLabel.Size = new Size(392, 51);
            _clientLabel.TabIndex = 2;
            _clientLabel.TextAlign = ContentAlignment.MiddleLeft;

            _connectLabel.Anchor = fill;
            _connectLabel.Location = new Point(51, 51);
            _connectLabel.Name = "_connectLabel";
            _connectLabel.Size = new Size(392, 51);
            _connectLabel.TabIndex = 5;
            _connectLabel.TextAlign = ContentAlignment.MiddleLeft;

            _adminLabel.Anchor = fill;
            _adminLabel.Location = new Point(51, 102);
            _adminLabel.Name = "_adminLabel";
            _adminLabel.Size = new Size(392, 51);
            _adminLabel.TabIndex = 6;
            _adminLabel.TextAlign = ContentAlignment.MiddleLeft;

            _onlineLabel.Anchor = fill;
            _onlineLabel.Location = new Point(51, 153);
            _onlineLabel.Name = "_onlineLabel";
            _onlineLabel.Size = new Size(392, 51);
            _onlineLabel.TabIndex = 7;
            _onlineLabel.TextAlign = ContentAlignment.MiddleLeft;

            _clientBox.Anchor = fill;
            _clientBox.Location = new Point(3, 0);
            _clientBox.Name = "_clientBox";
            _clientBox.Size = new Size(42, 51);
            _clientBox.TabIndex = 8;

            _connectBox.Anchor = fill;
            _connectBox.Location = new Point(3, 51);
            _connectBox.Name = "_connectBox";
            _connectBox.Size = new Size(42, 51);
            _connectBox.TabIndex = 8;

            _adminBox.Anchor = fill;
            _adminBox.Location = new Point(3, 102);
            _adminBox.Name = "_adminBox";
            _adminBox.Size = new Size(42, 51);
            _adminBox.TabIndex = 8;

            _onlineBox.Anchor = fill;
            _onlineBox.Location = new Point(3, 153);
            _onlineBox.Name = "_onlineBox";
            _onlineBox.Size = new Size(42, 51);
            _onlineBox.TabIndex = 8;

            _background.WorkerReportsProgress = true;
            _background.DoWork += Background_DoWork;
            _background.ProgressChanged += Background_ProgressChanged;
            _background.RunWorkerCompleted += Background_RunWorkerCompleted;

            Controls.Add(_layout);
            Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            Name = "RequirementsPanel";
            Size = new Size(446, 204);
            _layout.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
