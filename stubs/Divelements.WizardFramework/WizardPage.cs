// Stand-in for the pages of Divelements.WizardFramework, a commercial wizard control that no
// registry serves: only the members that the installer's MainForm uses, with plain drawing.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Divelements.WizardFramework
{
    public delegate void WizardPageEventHandler(object sender, CancelEventArgs e);

    public class WizardPage : Panel
    {
        private string _description;
        private bool _allowMoveNext = true;
        private bool _allowMovePrevious = true;
        private bool _allowCancel = true;

        public event WizardPageEventHandler BeforeMoveNext;

        public event EventHandler BeforeDisplay;

        public event EventHandler AfterDisplay;

        public string Description
        {
            get { return _description; }
            set { _description = value; Changed(); }
        }

        public WizardPage NextPage { get; set; }

        public WizardPage PreviousPage { get; set; }

        public bool AllowMoveNext
        {
            get { return _allowMoveNext; }
            set { _allowMoveNext = value; Changed(); }
        }

        public bool AllowMovePrevious
        {
            get { return _allowMovePrevious; }
            set { _allowMovePrevious = value; Changed(); }
        }

        public bool AllowCancel
        {
            get { return _allowCancel; }
            set { _allowCancel = value; Changed(); }
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            Changed();
        }

        /// <summary>
        /// Lets the wizard follow the shown page's title, description and buttons.
        /// </summary>
        private void Changed()
        {
            var wizard = Parent as Wizard;
            if (wizard != null)
            {
                wizard.UpdatePage();
            }
        }

        internal bool RaiseBeforeMoveNext()
        {
            var e = new CancelEventArgs();
            if (BeforeMoveNext != null)
            {
                BeforeMoveNext(this, e);
            }

            return !e.Cancel;
        }

        internal void RaiseBeforeDisplay()
        {
            if (BeforeDisplay != null)
            {
                BeforeDisplay(this, EventArgs.Empty);
            }
        }

        internal void RaiseAfterDisplay()
        {
            if (AfterDisplay != null)
            {
                AfterDisplay(this, EventArgs.Empty);
            }
        }
    }

    /// <summary>
    /// A welcome or finish page: white, with its text at the top of the page.
    /// </summary>
    public class ExteriorPage : WizardPage
    {
        internal ExteriorPage()
        {
            BackColor = Color.White;
        }

        internal string PageText { get; set; }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            TextRenderer.DrawText(e.Graphics, PageText, Font, ClientRectangle, ForeColor, TextFormatFlags.WordBreak);
        }
    }

    public class IntroductionPage : ExteriorPage
    {
        public string IntroductionText
        {
            get { return PageText; }
            set { PageText = value; Invalidate(); }
        }
    }

    public class FinishPage : ExteriorPage
    {
        public string FinishText
        {
            get { return PageText; }
            set { PageText = value; Invalidate(); }
        }
    }
}
