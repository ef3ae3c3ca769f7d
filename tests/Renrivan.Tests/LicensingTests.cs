/*
 * Checks the licensing library's two key formats and its activation signing. License keys must
 * round-trip through text in six dash-separated groups, and activation keys through
 * colon-separated hex pairs. Both Parse methods must refuse malformed input. The signing tests
 * pair an ActivationManager built from a master key's private key with managers built from public
 * keys, then probe which ActivationData fields the signature covers.
 */
using System;
using Renrivan.Licensing;
using Renrivan.Licensing.SharePoint;
using Xunit;

namespace Renrivan.Tests
{
    public class LicensingTests
    {
        [Fact]
        public void LicenseKeyRoundTripsThroughItsText()
        {
            var key = LicenseKey.NewKey();
            var text = key.ToString();

            // The text has six groups of five from a 32-symbol alphabet: A-K (11), M and N (2),
            // P-Z (11) and 2-9 (8), so L, O, 0 and 1 never appear.
            Assert.Matches("^[A-KMNP-Z2-9]{5}(-[A-KMNP-Z2-9]{5}){5}$", text);
            // Both Equals and the == operator are checked, because a type can override one without
            // the other.
            Assert.Equal(key, LicenseKey.Parse(text));
            Assert.True(key == LicenseKey.Parse(text));
        }

        /// <summary>
        /// Each case breaks one rule: 0 and L are outside the alphabet, lowercase is refused, and
        /// the last two have five groups or a four-letter group.
        /// </summary>
        [Theory]
        [InlineData("0AAAA-AAAAA-AAAAA-AAAAA-AAAAA-AAAAA")]
        [InlineData("LAAAA-AAAAA-AAAAA-AAAAA-AAAAA-AAAAA")]
        [InlineData("aAAAA-AAAAA-AAAAA-AAAAA-AAAAA-AAAAA")]
        [InlineData("AAAAA-AAAAA-AAAAA-AAAAA-AAAAA")]
        [InlineData("AAAA-AAAAA-AAAAA-AAAAA-AAAAA-AAAAA")]
        public void LicenseKeyParseRejectsMalformedText(string text)
        {
            Assert.Throws<ArgumentException>(() => LicenseKey.Parse(text));
        }

        [Fact]
        public void LicenseKeyParseRejectsEmptyText()
        {
            // Assert.Throws matches the exact type, so empty text must give ArgumentNullException
            // and not its base ArgumentException.
            Assert.Throws<ArgumentNullException>(() => LicenseKey.Parse(""));
        }

        [Fact]
        public void ActivationKeyRoundTripsThroughItsText()
        {
            Assert.Equal("0A:FF", ActivationKey.Parse("0A:FF").ToString());
            // Comparison ignores hex letter case, while ToString writes uppercase.
            Assert.True(ActivationKey.Parse("0A:FF") == ActivationKey.Parse("0a:ff"));
            Assert.False(ActivationKey.Parse("0A:FF") == ActivationKey.Parse("0A:FE"));
        }

        [Theory]
        [InlineData("0A:GG")]
        [InlineData("0A::FF")]
        [InlineData("100")]
        public void ActivationKeyParseRejectsMalformedText(string text)
        {
            // Any exception type passes here: a non-hex pair, an empty group between colons, and
            // three digits with no separator.
            Assert.ThrowsAny<Exception>(() => ActivationKey.Parse(text));
        }

        /// <summary>
        /// Every call makes fresh Guids, so two results never share farm, web application, site
        /// collection or server ids.
        /// </summary>
        private static ActivationData NewData()
        {
            return new ActivationData
            {
                Identifier = "Renrivan.Package",
                Name = "Package",
                SecurityIdentifier = "http://localhost/",
                FarmId = Guid.NewGuid(),
                WebApplicationId = Guid.NewGuid(),
                SiteCollectionId = Guid.NewGuid(),
                ServerId = Guid.NewGuid(),
                Scope = ActivationScope.SiteCollection,
                ValidUntil = new DateTime(2030, 1, 31)
            };
        }

        [Fact]
        public void SignedActivationVerifiesOnlyForTheSignedFields()
        {
            using (var master = new ActivationMasterKey())
            using (var other = new ActivationMasterKey())
            using (var signer = new ActivationManager(master.PrivateKey))
            using (var verifier = new ActivationManager(master.PublicKey))
            using (var stranger = new ActivationManager(other.PublicKey))
            {
                var data = NewData();
                // Only the private-key manager signs, and only a manager built from the matching
                // public key accepts the result.
                var key = signer.GenerateActivationKey(data);

                Assert.True(verifier.VerifyActivationKey(data, key));
                Assert.False(stranger.VerifyActivationKey(data, key));

                // Outside the scope, or only the letter case: still the same signed text.
                data.ServerId = Guid.NewGuid();
                data.Identifier = "RENRIVAN.PACKAGE";
                // A later hour on the same day still verifies, so only the day of ValidUntil is
                // signed, while the next day fails.
                data.ValidUntil = new DateTime(2030, 1, 31, 23, 0, 0);
                Assert.True(verifier.VerifyActivationKey(data, key));

                data.ValidUntil = new DateTime(2030, 2, 1);
                Assert.False(verifier.VerifyActivationKey(data, key));

                // New farm, web application and site collection ids break verification, although a
                // new server id alone did not.
                data = NewData();
                Assert.False(verifier.VerifyActivationKey(data, key));
            }
        }

        [Fact]
        public void ActivationTextNeedsIdentifiersAndAScope()
        {
            using (var master = new ActivationMasterKey())
            using (var signer = new ActivationManager(master.PrivateKey))
            {
                // An empty Identifier, an empty SecurityIdentifier and an undefined scope value
                // must each make signing throw InvalidOperationException.
                var noIdentifier = NewData();
                noIdentifier.Identifier = "";
                var noSecurityIdentifier = NewData();
                noSecurityIdentifier.SecurityIdentifier = "";
                var noScope = NewData();
                noScope.Scope = (ActivationScope)99;

                Assert.Throws<InvalidOperationException>(() => signer.GenerateActivationKey(noIdentifier));
                Assert.Throws<InvalidOperationException>(() => signer.GenerateActivationKey(noSecurityIdentifier));
                Assert.Throws<InvalidOperationException>(() => signer.GenerateActivationKey(noScope));
            }
        }
    }
}
