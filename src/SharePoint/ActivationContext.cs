using System;
using System.Collections.Generic;

namespace Renrivan.Licensing.SharePoint {
    /// <summary>
    /// Represents a product licensing context.
    /// </summary>
    public sealed class ActivationContext {
        #region Fields
        private IActivationProvider _provider;
        private ActivationData _data;
        private ActivationKey _key;
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="ActivationContext"/> class.
        /// </summary>
        /// <param name="provider">The <see cref="IActivationProvider"/> implementation that is used to
        /// persist license data.</param>
        /// <param name="identifier">The product's identity.</param>
        public ActivationContext(IActivationProvider provider, string identifier) {
            #region Validate Parameters
            if (provider == null) {
                throw new ArgumentNullException("provider");
            }

            if (String.IsNullOrEmpty(identifier)) {
                throw new ArgumentNullException("identifier");
            }
            #endregion

            // Data and key come from one provider. A null key later makes Verify return
            // MissingKey.
            _data = provider.LoadData(identifier);
            _key = provider.LoadKey(identifier);
            _provider = provider;
        }

        /// <summary>
        /// Takes the key already found, so LoadKey is not called a second time.
        /// </summary>
        private ActivationContext(IActivationProvider provider, string identifier, ActivationKey key) {
            #region Validate Parameters
            if (key == null) {
                throw new ArgumentNullException("key");
            }

            if (provider == null) {
                throw new ArgumentNullException("provider");
            }

            if (String.IsNullOrEmpty(identifier)) {
                throw new ArgumentNullException("identifier");
            }
            #endregion

            _data = provider.LoadData(identifier);
            _provider = provider;
            _key = key;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Detects the current activation context by querying all the provided <see cref="IActivationProvider"/>
        /// instances.
        /// </summary>
        /// <param name="availableProviders">The <see cref="IActivationProvider"/> implementations to be queried.</param>
        /// <param name="fallbackProvider">The <see cref="IActivationProvider"/> implementation to be used when no
        /// other provider succeeds.</param>
        /// <param name="identifier">The product identifier.</param>
        /// <returns>A <see cref="ActivationContext"/> instance representing the current activation context.</returns>
        public static ActivationContext DetectCurrentContext(IEnumerable<IActivationProvider> availableProviders, IActivationProvider fallbackProvider, string identifier) {
            if (availableProviders == null) {
                throw new ArgumentNullException("availableProviders");
            }

            if (fallbackProvider == null) {
                throw new ArgumentNullException("fallbackProvider");
            }

            if (String.IsNullOrEmpty(identifier)) {
                throw new ArgumentNullException("identifier");
            }

            // Providers are queried in order, and the first one holding a key wins. Its data comes
            // from that same provider. If none has a key, the fallback is used, and its key may
            // still be null.
            foreach (IActivationProvider p in availableProviders) {
                ActivationKey key = p.LoadKey(identifier);

                if (key != null) {
                    return new ActivationContext(p, identifier, key);
                }
            }

            return new ActivationContext(fallbackProvider, identifier);
        }

        /// <summary>
        /// Loads the current activation data into the provided <see cref="ActivationData"/> instance.
        /// </summary>
        /// <param name="data">The <see cref="ActivationData"/> instance to receive activation data.</param>
        public void Load(ActivationData data) {
            // Copies identity and scope fields only; ValidUntil is not copied.
            if (_data == null) {
                throw new InvalidOperationException("Data missing.");
            }

            #region Validate Parameters
            if (data == null) {
                throw new ArgumentNullException("data");
            }
            #endregion

            data.Name = _data.Name;
            data.Identifier = _data.Identifier;
            data.SecurityIdentifier = _data.SecurityIdentifier;
            data.FarmId = _data.FarmId;
            data.WebApplicationId = _data.WebApplicationId;
            data.SiteCollectionId = _data.SiteCollectionId;
            data.ServerId = _data.ServerId;
            data.Scope = _data.Scope;
        }

        /// <summary>
        /// Saves the activation data and signature.
        /// </summary>
        /// <param name="validUntil">Expiration date (<b>null</b> means no expiration).</param>
        /// <param name="key">The activation key.</param>
        public void Save(DateTime? validUntil, ActivationKey key) {
            if (_provider == null) {
                throw new InvalidOperationException("Provider missing.");
            }

            if (_data == null) {
                throw new InvalidOperationException("Data missing.");
            }

            // Saved under the data's identifier. The in-memory ValidUntil changes only after the
            // provider call returns.
            _provider.SaveActivation(_data.Identifier, validUntil, key);
            _data.ValidUntil = validUntil;
        }

        /// <summary>
        /// Verifies the current activation data and state.
        /// </summary>
        /// <param name="publicKey">Public key (XML string).</param>
        /// <returns><b>true</b> if valid, otherwise <b>false</b>.</returns>
        /// <exception cref="ArgumentNullException"><c>publicKey</c> is a null reference.</exception>
        /// <exception cref="InvalidOperationException"><c>Data</c> is a null reference.</exception>
        public ActivationState Verify(string publicKey) {
            #region Validate Parameters
            // An empty public key is rejected the same way as null.
            if (String.IsNullOrEmpty(publicKey)) {
                throw new ArgumentNullException("publicKey");
            }

            if (_data == null) {
                throw new InvalidOperationException("Data missing.");
            }
            #endregion

            if (_key == null) {
                return ActivationState.MissingKey;
            }

            using (ActivationManager manager = new ActivationManager(publicKey)) {
                // Expiry is checked only after the signature passes, so a bad signature reports
                // InvalidKey even when expired. ValidUntil is compared against UtcNow, and null
                // means no expiry.
                if (manager.VerifyActivationKey(_data, _key)) {
                    if (_data.ValidUntil != null) {
                        if (_data.ValidUntil.Value < DateTime.UtcNow) {
                            return ActivationState.TrialExpired;
                        }
                    }

                    return ActivationState.Valid;
                }
                else {
                    return ActivationState.InvalidKey;
                }
            }
        }
        #endregion
    }
}
