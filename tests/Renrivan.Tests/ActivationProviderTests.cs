/*
 * Checks that an activation saved through BoxActivationProvider verifies as valid, and loads back
 * the same identifier, name, security identifier and site collection id. It then checks that the
 * same activation verifies as expired once its date has passed, and as invalid when its key is
 * signed for another identifier. Verify detects the activation context for the box and checks the
 * stored key against the master public key, and a check made before anything is saved reports a
 * missing key.
 */
using System;
using Renrivan.Licensing;
using Renrivan.Licensing.SharePoint;
using Renrivan.SharePoint.Licensing;
using ActivationContext = Renrivan.Licensing.SharePoint.ActivationContext;
using Xunit;

namespace Renrivan.Tests
{
    public class ActivationProviderTests
    {
        private static ActivationState Verify(BoxActivationProvider box, string identifier, string publicKey)
        {
            return ActivationContext.DetectCurrentContext(new[] { box }, box, identifier).Verify(publicKey);
        }

        [Fact]
        public void ActivationsKeptInTheSiteCollectionVerify()
        {
            // A random suffix gives each run its own identifier, so the first check cannot find a
            // key saved by an earlier run.
            var identifier = "Renrivan.Package." + Guid.NewGuid().ToString("N");
            using (var site = Ui.Site())
            using (var master = new ActivationMasterKey())
            using (var signer = new ActivationManager(master.PrivateKey))
            {
                var box = new BoxActivationProvider(site);
                Assert.Equal(ActivationState.MissingKey, Verify(box, identifier, master.PublicKey));

                var data = box.LoadData(identifier);
                Assert.Equal(ActivationScope.SiteCollection, data.Scope);
                Assert.NotEqual(Guid.Empty, data.SiteCollectionId);
                Assert.Null(data.ValidUntil);

                data.ValidUntil = DateTime.UtcNow.AddDays(30);
                box.SaveActivation(identifier, data.ValidUntil, signer.GenerateActivationKey(data));
                // Detection is handed a separately built provider list while box stays the
                // provider to use, and the saved key must still come out valid.
                var context = ActivationContext.DetectCurrentContext(new[] { new BoxActivationProvider(Ui.Site()) }, box, identifier);
                Assert.Equal(ActivationState.Valid, context.Verify(master.PublicKey));
                var copy = new ActivationData();
                context.Load(copy);
                Assert.Equal(identifier, copy.Identifier);
                Assert.Equal(data.Name, copy.Name);
                Assert.Equal(data.SecurityIdentifier, copy.SecurityIdentifier);
                Assert.Equal(data.SiteCollectionId, copy.SiteCollectionId);

                // Re-signing with a past date keeps the key well formed, so the expected result is
                // an expired trial rather than a bad key.
                data.ValidUntil = DateTime.UtcNow.AddDays(-1);
                box.SaveActivation(identifier, data.ValidUntil, signer.GenerateActivationKey(data));
                Assert.Equal(ActivationState.TrialExpired, Verify(box, identifier, master.PublicKey));

                // The key now signs data for another identifier but is saved under the tested one,
                // which must give InvalidKey.
                data.Identifier = "Renrivan.Other";
                box.SaveActivation(identifier, DateTime.UtcNow.AddDays(30), signer.GenerateActivationKey(data));
                Assert.Equal(ActivationState.InvalidKey, Verify(box, identifier, master.PublicKey));
            }
        }
    }
}
