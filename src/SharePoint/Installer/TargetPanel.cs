/*
 * Collects a site address and an authentication choice, then ApplySettings builds a ClientContext
 * and exposes it as Context. There are three paths: federated sign-in through ClaimClientContext,
 * forms login with the typed user and password, or Windows credentials, either typed or the
 * current user's. The two checkbox handlers keep federated and forms sign-in exclusive. Checking
 * federated also clears and disables the credential boxes, since that path never reads them.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Net;
using Microsoft.SharePoint.Client;
using MSDN.Samples.ClaimsAuth;

namespace Renrivan.Licensing.SharePoint.Installer
{
    public class TargetPanel : UserControl
    {
        private IContainer components;
        private TableLayoutPanel _layout;
        private CheckBox _useForms;
        private Label _addressLabel;
        private Label _userNameLabel;
        private Label _passwordLabel;
        private TextBox _addressText;
        private TextBox _userNameText;
        private TextBox _passwordText;
        private CheckBox _useClaims;

        /// <summary>
        /// Null until ApplySettings runs; each call replaces it with a new context.
        /// </summary>
        public ClientContext Context { get; private set; }

        public TargetPanel()
        {
            InitializeComponent();
        }

        public void ApplySettings()
        {
            if (_useClaims.Checked)
            {
                // Reads ParentForm, so the panel must be hosted in a form when this runs, or a
                // NullReferenceException follows.
                Context = ClaimClientContext.GetAuthenticatedContext(_addressText.Text, ParentForm.Width, ParentForm.Height);
            }
            else
            {
                Context = new ClientContext(_addressText.Text);
                
                var user = _userNameText.Text ?? "";
                var password = _passwordText.Text ?? "";

                // Forms mode sends the user and password even when both are empty.
                if (_useForms.Checked)
                {
                    Context.AuthenticationMode = ClientAuthenticationMode.FormsAuthentication;
                    Context.FormsAuthenticationLoginInfo = new FormsAuthenticationLoginInfo(user, password);
                }
                else if (!String.IsNullOrEmpty(user) || !String.IsNullOrEmpty(password))
                {
                    // "CORP\svc" splits into domain "CORP" and user "svc" at the first backslash.
                    if (user.IndexOf('\\') != -1)
                    {
                        var domain = user.Remove(user.IndexOf('\\'));
                        user = user.Remove(0, domain.Length + 1);
                        Context.Credentials = new NetworkCredential(user, password, domain);
                    }
                    else
                    {
                        Context.Credentials = new NetworkCredential(user, password);
                    }
                }
                else
                {
                    // With no typed credentials, the site sees the current Windows user.
                    Context.Credentials = CredentialCache.DefaultCredentials;
                }
            }
        }

        /// <summary>
        /// Unchecking forms only re-enables the federated box; it does not check it.
        /// </summary>
        private void UseForms_CheckedChanged(object sender, EventArgs e)
        {
            if (_useForms.Checked)
            {
                _useClaims.Enabled = false;
                _useClaims.Checked = false;
            }
            else
            {
                _useClaims.Enabled = true;
            }
        }

        /// <summary>
        /// Federated can only be checked while forms is unchecked, so unchecking forms here raises
        /// no second event.
        /// </summary>
        private void UseClaims_CheckedChanged(object sender, EventArgs e)
        {
            if (_useClaims.Checked)
            {
                _useForms.Enabled = false;
                _useForms.Checked = false;
                _userNameText.Enabled = false;
                _userNameText.Text = "";
                _passwordText.Enabled = false;
                _passwordText.Text = "";
            }
            else
            {
                _useForms.Enabled = true;
                _userNameText.Enabled = true;
                _passwordText.Enabled = true;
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
        /// Five rows: address, user and password at 24% each, and the two checkboxes at 14% each.
        /// Unlike the proxy panel, the text boxes start enabled.
        /// </summary>
        private void InitializeComponent()
        {
            _layout = new TableLayoutPanel();
            _addressLabel = new Label();
            _userNameLabel = new Label();
            _passwordLabel = new Label();
            _addressText = new TextBox();
            _userNameText = new TextBox();
            _passwordText = new TextBox();
            _useForms = new CheckBox();
            _useClaims = new CheckBox();
            _layout.SuspendLayout();
            SuspendLayout();

            // _layout
            _layout.ColumnCount = 2;
            _layout.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 75F));
            _layout.ColumnStyles.Add(new ColumnStyle());
            _layout.Controls.Add(_addressLabel, 0, 0);
            _layout.Controls.Add(_userNameLabel, 0, 1);
            _layout.Controls.Add(_passwordLabel, 0, 2);
            _layout.Controls.Add(_addressText, 1, 0);
            _layout.Controls.Add(_userNameText, 1, 1);
            _layout.Controls.Add(_passwordText, 1, 2);
            _layout.Controls.Add(_useForms, 1, 3);
            _layout.Controls.Add(_useClaims, 1, 4);
            _layout.Dock = DockStyle.Fill;
            _layout.Location = new Point(0, 0);
            _layout.Name = "_layout";
            _layout.RowCount = 5;
            _layout.RowStyles.Add(new RowStyle(SizeType.Percent, 24F));
            _layout.RowStyles.Add(new RowStyle(SizeType.Percent, 24F));
            _layout.RowStyles.Add(new RowStyle(SizeType.Percent, 24F));
            _layout.RowStyles.Add(new RowStyle(SizeType.Percent, 14F));
            _layout.RowStyles.Add(new RowStyle(SizeType.Percent, 14F));
            _layout.Size = new Size(446, 204);
            _layout.TabIndex = 1;

            // _addressLabel
            _addressLabel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            _addressLabel.Location = new Point(3, 0);
            _addressLabel.Name = "_addressLabel";
            _addressLabel.Size = new Size(69, 48);
            _addressLabel.TabIndex = 0;
            _addressLabel.Text = "Address*:";
            _addressLabel.TextAlign = ContentAlignment.MiddleLeft;

            // _userNameLabel
            _userNameLabel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            _userNameLabel.Location = new Point(3, 48);
            _userNameLabel.Name = "_userNameLabel";
            _userNameLabel.Size = new Size(69, 48);
            _userNameLabel.TabIndex = 2;
            _userNameLabel.Text = "User name:";
            _userNameLabel.TextAlign = ContentAlignment.MiddleLeft;

            // _passwordLabel
            _passwordLabel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            _passwordLabel.Location = new Point(3, 96);
            _passwordLabel.Name = "_passwordLabel";
            _passwordLabel.Size = new Size(69, 48);
            _passwordLabel.TabIndex = 4;
            _passwordLabel.Text = "Password:";
            _passwordLabel.TextAlign = ContentAlignment.MiddleLeft;

            // _addressText
            _addressText.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            _addressText.Location = new Point(78, 12);
            _addressText.Name = "_addressText";
            _addressText.Size = new Size(365, 23);
            _addressText.TabIndex = 1;

            // _userNameText
            _userNameText.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            _userNameText.Location = new Point(78, 60);
            _userNameText.Name = "_userNameText";
            _userNameText.Size = new Size(365, 23);
            _userNameText.TabIndex = 3;

            // _passwordText
            _passwordText.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            _passwordText.Location = new Point(78, 108);
            _passwordText.Name = "_passwordText";
            _passwordText.Size = new Size(365, 23);
            _passwordText.TabIndex = 5;
            _passwordText.UseSystemPasswordChar = true;

            // _useForms
            _useForms.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            _useForms.Location = new Point(78, 147);
            _useForms.Name = "_useForms";
            _useForms.Size = new Size(365, 22);
            _useForms.TabIndex = 6;
            _useForms.Text = "Use forms authentication";
            _useForms.UseVisualStyleBackColor = true;
            _useForms.CheckedChanged += UseForms_CheckedChanged;

            // _useClaims
            _useClaims.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            _useClaims.Location = new Point(78, 175);
            _useClaims.Name = "_useClaims";
            _useClaims.Size = new Size(365, 26);
            _useClaims.TabIndex = 6;
            _useClaims.Text = "Use federated authentication";
            _useClaims.UseVisualStyleBackColor = true;
            _useClaims.CheckedChanged += UseClaims_CheckedChanged;

            // TargetPanel
            Controls.Add(_layout);
            Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            Name = "TargetPanel";
            Size = new Size(446, 204);
            _layout.ResumeLayout(false);
            _layout.PerformLayout();
            ResumeLayout(false);
        }
    }
}
