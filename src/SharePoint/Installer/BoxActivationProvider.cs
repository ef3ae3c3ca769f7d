using System;
using System.Globalization;
using Microsoft.SharePoint.Client;
using Renrivan.Licensing;
using Renrivan.Licensing.SharePoint;

namespace Renrivan.SharePoint.Licensing {
    /// <summary>
    /// Keeps each package's activation in the target site collection, in the root web's property
    /// bag: the key's text under "Renrivan.ActivationKey.&lt;identifier&gt;" and the expiry under
    /// "Renrivan.ValidUntil.&lt;identifier&gt;". The activation data comes from the site collection:
    /// Name is the root web's Title, SecurityIdentifier the site collection's Url, SiteCollectionId
    /// its Id, and Scope is SiteCollection.
    /// </summary>
    public sealed class BoxActivationProvider : IActivationProvider {
        private const string KeyProperty = "Renrivan.ActivationKey.";
        private const string ValidUntilProperty = "Renrivan.ValidUntil.";

        private readonly ClientContext _context;

        public BoxActivationProvider(ClientContext context) {
            if (context == null) {
                throw new ArgumentNullException("context");
            }

            _context = context;
        }

        public ActivationData LoadData(string identifier) {
            Site site = _context.Site;
            PropertyValues properties = site.RootWeb.AllProperties;
            _context.Load(site, s => s.Id, s => s.Url);
            _context.Load(site.RootWeb, w => w.Title);
            _context.Load(properties);
            _context.ExecuteQuery();

            string validUntil = (string)properties[ValidUntilProperty + identifier];

            return new ActivationData {
                Identifier = identifier,
                Name = site.RootWeb.Title,
                SecurityIdentifier = site.Url,
                SiteCollectionId = site.Id,
                Scope = ActivationScope.SiteCollection,
                ValidUntil = String.IsNullOrEmpty(validUntil) ? (DateTime?)null : DateTime.Parse(validUntil, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind)
            };
        }

        public ActivationKey LoadKey(string identifier) {
            PropertyValues properties = _context.Site.RootWeb.AllProperties;
            _context.Load(properties);
            _context.ExecuteQuery();

            string key = (string)properties[KeyProperty + identifier];

            return String.IsNullOrEmpty(key) ? null : ActivationKey.Parse(key);
        }

        public void SaveActivation(string identifier, DateTime? validUntil, ActivationKey key) {
            Web web = _context.Site.RootWeb;
            web.AllProperties[KeyProperty + identifier] = key == null ? "" : key.ToString();
            web.AllProperties[ValidUntilProperty + identifier] = validUntil == null ? "" : validUntil.Value.ToString("o", CultureInfo.InvariantCulture);
            web.Update();
            _context.ExecuteQuery();
        }
    }
}
