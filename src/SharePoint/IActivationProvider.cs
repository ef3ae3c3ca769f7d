using System;

namespace Renrivan.Licensing.SharePoint {
    /// <summary>
    /// Loads and keeps a product's activation data and key.
    /// </summary>
    public interface IActivationProvider {
        ActivationData LoadData(string identifier);

        ActivationKey LoadKey(string identifier);

        void SaveActivation(string identifier, DateTime? validUntil, ActivationKey key);
    }
}
