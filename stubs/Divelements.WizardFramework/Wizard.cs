// Stand-in for the Wizard control of Divelements.WizardFramework, a commercial wizard control that
// no registry serves: only the members that the installer's MainForm uses. It shows one page at a
// time with Back, Next and Cancel buttons, and draws the Wizard97 look plainly.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Divelements.WizardFramework
{
    public enum WizardUserExperienceType
    {
        Wizard97
    }

    public class Wizard : Control
    {
        private const int MarginWidth = 164;
        private const int BannerHeight = 59;
        private const int ButtonBarHeight = 48;

        private readonly Button _back = new Button { Text = "< Back" };
        private readonly Button _next = new Button { Text = "Next >" };
        private readonly Button _cancel = new Button { Text = "Cancel" };
        private WizardPage _page;

        public Wizard()
        {
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint, true);
            _back.Click += (sender, e) => Show(_page.PreviousPage);
            _next.Click += Next_Click;
            _cancel.Click += (sender, e) => { if (Cancel != null) { Cancel(this, EventArgs.Empty); } };
            Controls.AddRange(new Control[] { _back, _next, _cancel });
        }

        public event EventHandler Cancel;

        public event EventHandler Finish;

        public Image BannerImage { get; set; }

        public Image MarginImage { get; set; }

        public Form OwnerForm { get; set; }

        public WizardUserExperienceType UserExperienceType { get; set; }

        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);

            // The first page added is shown first; the others wait hidden.
            var page = e.Control as WizardPage;
            if (page != null)
            {
                page.Visible = _page == null;
                if (_page == null)
                {
                    _page = page;
                    UpdatePage();
                }
            }
        }

        private void Next_Click(object sender, EventArgs e)
        {
            if (_page is FinishPage)
            {
                if (Finish != null)
                {
                    Finish(this, EventArgs.Empty);
                }
            }
            else if (_page.RaiseBeforeMoveNext())
            {
                Show(_page.NextPage);
            }
        }

        private void Show(WizardPage page)
        {
            if (page == null)
            {
                return;
            }

            page.RaiseBeforeDisplay();
            _page.Visible = false;
            _page = page;
            page.Visible = true;
            UpdatePage();
            page.RaiseAfterDisplay();
        }

        /// <summary>
        /// Lays out the shown page and sets the buttons from its Allow... properties.
        /// </summary>
        internal void UpdatePage()
        {
            if (_page == null)
            {
                return;
            }

            var bar = Height - ButtonBarHeight;
            _page.Bounds = _page is ExteriorPage
                ? new Rectangle(MarginWidth + 11, 71, Width - MarginWidth - 33, bar - 81)
                : new Rectangle(11, 71, Width - 22, bar - 81);
            _back.Bounds = new Rectangle(Width - 257, bar + 12, 75, 23);
            _next.Bounds = new Rectangle(Width - 182, bar + 12, 75, 23);
            _cancel.Bounds = new Rectangle(Width - 86, bar + 12, 75, 23);

            _back.Enabled = _page.AllowMovePrevious && _page.PreviousPage != null;
            _next.Enabled = _page.AllowMoveNext && (_page.NextPage != null || _page is FinishPage);
            _next.Text = _page is FinishPage ? "Finish" : "Next >";
            _cancel.Enabled = _page.AllowCancel;
            Invalidate();
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            UpdatePage();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (_page == null)
            {
                return;
            }

            var g = e.Graphics;
            var bar = Height - ButtonBarHeight;
            if (_page is ExteriorPage)
            {
                g.FillRectangle(Brushes.White, 0, 0, Width, bar);
                if (MarginImage != null)
                {
                    g.DrawImage(MarginImage, 0, 0, MarginWidth, bar);
                }

                using (var title = new Font(Font.FontFamily, 12F, FontStyle.Bold))
                {
                    TextRenderer.DrawText(g, _page.Text, title, new Rectangle(MarginWidth + 11, 12, Width - MarginWidth - 22, 55), ForeColor, TextFormatFlags.WordBreak);
                }
            }
            else
            {
                g.FillRectangle(Brushes.White, 0, 0, Width, BannerHeight);
                using (var title = new Font(Font, FontStyle.Bold))
                {
                    TextRenderer.DrawText(g, _page.Text, title, new Point(21, 10), ForeColor);
                }

                TextRenderer.DrawText(g, _page.Description, Font, new Rectangle(41, 28, Width - 120, 30), ForeColor, TextFormatFlags.WordBreak);
                if (BannerImage != null)
                {
                    g.DrawImage(BannerImage, Width - 59, 5, 48, 48);
                }

                g.DrawLine(SystemPens.ControlDark, 0, BannerHeight, Width, BannerHeight);
            }

            g.DrawLine(SystemPens.ControlDark, 0, bar, Width, bar);
        }
    }
}
