namespace MSDN.Samples.ClaimsAuth
{
    #region Using Directives

    using System;
    using System.Net;
    using Microsoft.SharePoint.Client;

    #endregion Using Directives

    /// <summary>
    /// The main class called by a target client application when claim authentication needed
    /// to access the remote SharePoint server. Note that claim client context will not automatically
    /// renew cookies after they expire. Note that client app should consider cache and reuse the cookies
    /// to prevent the need to ask user for credentials for every requests.
    /// </summary>
    public static class ClaimClientContext
    {
        /// <summary>
        /// A method to return the CookieCollection for Claims/FBA enabled sites.
        /// </summary>
        /// <param name="targetSiteUrl">The target remote site to access</param>
        /// <param name="popUpWidth">The width of authentication dialog to launch. 0 will assume default value.</param>
        /// <param name="popUpHeight">The height of authentication dialog to launch. 0 will assume default value.</param>
        /// <returns>CookieCollection containing login cookies</returns>
        public static CookieCollection GetAuthenticatedCookies(string targetSiteUrl, int popUpWidth, int popUpHeight)
        {
            // Stays null when the dialog returns no cookies, so callers get null for a cancelled
            // or failed sign-in.
            CookieCollection authCookies = null;
            // The using block disposes the sign-in dialog even if Show throws; the cookies are
            // taken before disposal.
            using (ClaimsWebAuth claimWebAuth = new ClaimsWebAuth(targetSiteUrl, popUpWidth, popUpHeight))
            {
                // The actual authentication process is here
                authCookies = claimWebAuth.Show();
            }

            // return authenticated cookies
            return authCookies;
        }

        /// <summary>
        /// This method is called to return ClientContext object for Claims/FBA enabled sites. Uses default sizes for the credential dialog.
        /// </summary>
        /// <param name="targetSiteUrl">The target remote site to access</param>
        /// <returns>ClientContext that can be used for further CSOM operations</returns>
        public static ClientContext GetAuthenticatedContext(string targetSiteUrl)
        {
            // call the main overloaded function w default popup sizes
            return GetAuthenticatedContext(targetSiteUrl, 0, 0);
        }

        /// <summary>
        /// This method is called to return ClientContext object for Claims/FBA enabled sites
        /// </summary>
        /// <param name="targetSiteUrl">The target remote site to access</param>
        /// <param name="popUpWidth">The width of authentication dialog to launch. 0 will assume default value.</param>
        /// <param name="popUpHeight">The height of authentication dialog to launch. 0 will assume default value.</param>
        /// <returns>ClientContext that can be used for further CSOM operations</returns>
        public static ClientContext GetAuthenticatedContext(string targetSiteUrl, int popUpWidth, int popUpHeight)
        {
            // Get claims login cookies. A width or height of 0 leaves the dialog at its default size.
            CookieCollection cookies = GetAuthenticatedCookies(targetSiteUrl, popUpWidth, popUpHeight);

            // session was cancelled or cookies fetch failed, return null
            if (cookies == null) { return null; }

            // Setup CSOM context
            ClientContext context = new ClientContext(targetSiteUrl);

            #region Delegate Implementation

            try
            {
                // Runs before every CSOM request on this context, so each request sends the same
                // sign-in cookies; they are never refreshed, so requests after they expire are no
                // longer signed in.
                context.ExecutingWebRequest += new EventHandler<WebRequestEventArgs>
                (
                    // Delegate implementation for ClientContext.ExecutingWebRequest custom event
                    // Set CSOM request cookies
                    delegate(object sender, WebRequestEventArgs e)
                    {
                        // A fresh container for each request means only the sign-in cookies are
                        // sent, with nothing carried over from earlier responses.
                        e.WebRequestExecutor.WebRequest.CookieContainer = new CookieContainer();

                        // add all the authenticated cookies returned from authentication to the very next CSOM calls
                        foreach (Cookie cookie in cookies)
                        {
                            e.WebRequestExecutor.WebRequest.CookieContainer.Add(cookie);
                        }
                    }
                );
            }
            catch
            {
                // if something failed with the context setup, dispose of context and rethrow
                if (context != null) { context.Dispose(); }
                // The context is disposed before rethrowing so the caller never receives one
                // without the cookie handler.
                throw;     
            }

            #endregion Delegate Implementation

            // At this point CSOM operations are ready to be called
            return context;
        }
    }
}
