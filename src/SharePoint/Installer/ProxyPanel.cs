/*
 * Collects a proxy address and optional credentials, and ApplySettings installs them as the
 * default proxy for every later WebRequest in the process. The checkbox enables the text boxes.
 * Unchecking it empties them, so ApplySettings then falls back to the system proxy and the current
 * user's credentials. ApplySettings reads only the text boxes, never the checkbox, so it has to
 * run before the requests it should affect.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Net;

namespace Renrivan.Licensing.SharePoint.Installer
{
    public class ProxyPanel : UserControl
    {
        private IContainer components;
        private TableLayoutPanel _layout;
        private CheckBox _useProxy;
        private Label _addressLabel;
        private Label _userNameLabel;
        private Label _passwordLabel;
        private TextBox _addressText;
        private TextBox _userNameText;
        private TextBox _passwordText;

        public ProxyPanel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Clearing the boxes on uncheck matters because ApplySettings decides only by whether the
        /// text is empty.
        /// </summary>
        private void UseProxy_CheckedChanged(object sender, EventArgs e)
        {
            _addressText.Enabled = _useProxy.Checked;
            _userNameText.Enabled = _useProxy.Checked;
            _passwordText.Enabled = _useProxy.Checked;

            if (!_useProxy.Checked)
            {
                _addressText.Text = null;
                _userNameText.Text = null;
                _passwordText.Text = null;
            }
        }

        public void ApplySettings()
        {
            // A non-empty address gives a fixed proxy; an empty one uses the system proxy
            // settings.
            if (!String.IsNullOrEmpty(_addressText.Text))
            {
                WebRequest.DefaultWebProxy = new WebProxy(_addressText.Text);
            }
            else
            {
                WebRequest.DefaultWebProxy = WebRequest.GetSystemWebProxy();
            }

            var user = _userNameText.Text ?? "";
            var password = _passwordText.Text ?? "";

            if (!String.IsNullOrEmpty(user) || !String.IsNullOrEmpty(password))
            {
                // The text before the first backslash is the domain, so "CORP\svc" gives domain
                // "CORP" and user "svc".
                if (user.IndexOf('\\') != -1)
                {
                    var domain = user.Remove(user.IndexOf('\\'));
                    user = user.Remove(0, domain.Length + 1);
                    WebRequest.DefaultWebProxy.Credentials = new NetworkCredential(user, password, domain);
                }
                else
                {
                    WebRequest.DefaultWebProxy.Credentials = new NetworkCredential(user, password);
                }
            }
            else
            {
                // With both fields empty, the proxy authenticates as the current Windows user.
                WebRequest.DefaultWebProxy.Credentials = CredentialCache.DefaultCredentials;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds a grid with two columns and four rows. The checkbox spans the first row, the
        /// labels sit in the 75-pixel column 0 and the text boxes in column 1. The boxes start
        /// disabled to match the unchecked box, and the password box masks its input.
        /// </summary>
        private void InitializeComponent()
        {
            _layout = new TableLayoutPanel();
            _useProxy = new CheckBox();
            _addressLabel = new Label();
            _userNameLabel = new Label();
            _passwordLabel = new Label();
            _addressText = new TextBox();
            _userNameText = new TextBox();
            _passwordText = new TextBox();
            _layout.SuspendLayout();
            SuspendLayout();

            // _layout
            _layout.ColumnCount = 2;
            _layout.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 75F));
            _layout.ColumnStyles.Add(new ColumnStyle());
            _layout.Controls.Add(_useProxy, 0, 0);
            _layout.Controls.Add(_addressLabel, 0, 1);
            _layout.Controls.Add(_userNameLabel, 0, 2);
            _layout.Controls.Add(_passwordLabel, 0, 3);
            _layout.Controls.Add(_addressText, 1, 1);
            _layout.Controls.Add(_userNameText, 1, 2);
            _layout.Controls.Add(_passwordText, 1, 3);
            _layout.Dock = DockStyle.Fill;
            _layout.Location = new Point(0, 0);
            _layout.Name = "_layout";
            _layout.RowCount = 4;
            _layout.RowStyles.Add(new RowStyle(SizeType.Percent, 25F));
            _layout.RowStyles.Add(new RowStyle(SizeType.Percent, 25F));
            _layout.RowStyles.Add(new RowStyle(SizeType.Percent, 25F));
            _layout.RowStyles.Add(new RowStyle(SizeType.Percent, 25F));
            _layout.Size = new Size(446, 204);
            _layout.TabIndex = 1;

            // _useProxy
            _useProxy.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            _layout.SetColumnSpan(_useProxy, 2);
            _useProxy.Location = new Point(3, 3);
            _useProxy.Name = "_useProxy";
            _useProxy.Size = new Size(440, 45);
            _useProxy.TabIndex = 0;
            _useProxy.Text = "Use custom proxy server settings (instead of your IE configuration)";
            _useProxy.UseVisualStyleBackColor = true;
            _useProxy.CheckedChanged += UseProxy_CheckedChanged;

            // _addressLabel
            _addressLabel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            _addressLabel.Location = new Point(3, 51);
            _addressLabel.Name = "_addressLabel";
            _addressLabel.Size = new Size(69, 51);
            _addressLabel.TabIndex = 1;
            _addressLabel.Text = "Address:";
            _addressLabel.TextAlign = ContentAlignment.MiddleLeft;

            // _userNameLabel
            _userNameLabel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            _userNameLabel.Location = new Point(3, 102);
            _userNameLabel.Name = "_userNameLabel";
            _userNameLabel.Size = new Size(69, 51);
            _userNameLabel.TabIndex = 1;
            _userNameLabel.Text = "User name:";
            _userNameLabel.TextAlign = ContentAlignment.MiddleLeft;

            // _passwordLabel
            _passwordLabel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            _passwordLabel.Location = new Point(3, 153);
            _passwordLabel.Name = "_passwordLabel";
            _passwordLabel.Size = new Size(69, 51);
            _passwordLabel.TabIndex = 1;
            _passwordLabel.Text = "Password:";
            _passwordLabel.TextAlign = ContentAlignment.MiddleLeft;

            // _addressText
            _addressText.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            _addressText.Enabled = false;
            _addressText.Location = new Point(78, 65);
            _addressText.Name = "_addressText";
            _addressText.Size = new Size(365, 23);
            _addressText.TabIndex = 2;

            // _userNameText
            _userNameText.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            _userNameText.Enabled = false;
            _userNameText.Location = new Point(78, 116);
            _userNameText.Name = "_userNameText";
            _userNameText.Size = new Size(365, 23);
            _userNameText.TabIndex = 2;

            // _passwordText
            _passwordText.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            _passwordText.Enabled = false;
            _passwordText.Location = new Point(78, 167);
            _passwordText.Name = "_passwordText";
            _passwordText.Size = new Size(365, 23);
            _passwordText.TabIndex = 2;
            _passwordText.UseSystemPasswordChar = true;

            // ProxyPanel
            Controls.Add(_layout);
            Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            Name = "ProxyPanel";
            Size = new Size(446, 204);
            _layout.ResumeLayout(false);
            _layout.PerformLayout();
            ResumeLayout(false);
        }
    }
}
