namespace MSDN.Samples.ClaimsAuth
{
    #region Using Directives

    using System;
    using System.Net;
    using System.Windows.Forms;

    #endregion Using Directives

    /// <summary>
    /// A modal sign-in dialog. Its browser opens the target site, the person signs in through the
    /// site's federated sign-in pages, and once the browser is back on the target site holding the
    /// FedAuth sign-in cookie, the dialog reads that site's cookies (HttpOnly ones included) and
    /// closes.
    /// </summary>
    internal sealed class ClaimsWebAuth : IDisposable
    {
        private const int DefaultWidth = 800;
        private const int DefaultHeight = 600;

        private readonly Uri _targetSiteUri;
        private readonly Form _dialog;
        private readonly WebBrowser _browser;
        private CookieCollection _cookies;

        /// <param name="popUpWidth">The dialog's width; 0 keeps the default.</param>
        /// <param name="popUpHeight">The dialog's height; 0 keeps the default.</param>
        public ClaimsWebAuth(string targetSiteUrl, int popUpWidth, int popUpHeight)
        {
            if (string.IsNullOrEmpty(targetSiteUrl)) { throw new ArgumentNullException("targetSiteUrl"); }

            _targetSiteUri = new Uri(targetSiteUrl);
            _dialog = new Form
            {
                Text = "Sign in",
                StartPosition = FormStartPosition.CenterParent,
                Width = popUpWidth > 0 ? popUpWidth : DefaultWidth,
                Height = popUpHeight > 0 ? popUpHeight : DefaultHeight
            };
            _browser = new WebBrowser { Dock = DockStyle.Fill, ScriptErrorsSuppressed = true };
            _browser.Navigated += Browser_Navigated;
            _dialog.Controls.Add(_browser);
        }

        /// <summary>
        /// Returns the target site's cookies, or null when the dialog was closed before signing in.
        /// </summary>
        public CookieCollection Show()
        {
            _browser.Navigate(_targetSiteUri);
            _dialog.ShowDialog();

            return _cookies;
        }

        private void Browser_Navigated(object sender, WebBrowserNavigatedEventArgs e)
        {
            if (!string.Equals(e.Url.Host, _targetSiteUri.Host, StringComparison.OrdinalIgnoreCase)) { return; }

            // "name=value; name=value"; the values themselves hold no semicolons.
            var cookies = new CookieCollection();
            foreach (var pair in (CookieReader.GetCookie(_targetSiteUri.AbsoluteUri) ?? "").Split(';'))
            {
                var equals = pair.IndexOf('=');
                if (equals > 0)
                {
                    cookies.Add(new Cookie(pair.Substring(0, equals).Trim(), pair.Substring(equals + 1).Trim(), "/", _targetSiteUri.Host));
                }
            }

            if (cookies["FedAuth"] != null)
            {
                _cookies = cookies;
                _dialog.Close();
            }
        }

        public void Dispose()
        {
            _browser.Dispose();
            _dialog.Dispose();
        }
    }
}
