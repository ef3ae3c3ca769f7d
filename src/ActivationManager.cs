/*
 * Signs and verifies activation text with an RSA key loaded from an XML string. The constructor
 * imports the key. GenerateActivationKey signs the UTF-8 bytes of the data's activation text with
 * an SHA-256 hash and wraps the signature in an ActivationKey, while VerifyActivationKey checks a
 * key's stored signature against those same bytes. Signing needs the XML to hold the private
 * parameters, but verifying works with the public part alone. The provider lives as long as the
 * object and is released by Dispose.
 */
namespace Renrivan.Licensing
{
    #region Using Directives

    using System;
    using System.Security.Cryptography;
    using System.Text;

    #endregion Using Directives

    public sealed class ActivationManager : IDisposable
    {
        #region Public Members

        public ActivationManager(string masterKey)
        {
            // An empty string is rejected the same way as null, with ArgumentNullException.
            if (string.IsNullOrEmpty(masterKey)) { throw new ArgumentNullException("masterKey"); }
            
            _signatureProvider = new RSACryptoServiceProvider();
            _signatureProvider.FromXmlString(masterKey);
        }

        public ActivationKey GenerateActivationKey(IActivationData data)
        {
            if (data == null) { throw new ArgumentNullException("data"); }

            var activationText = data.LoadActivationText();
            // Empty text is refused rather than signed, so an empty activation text can't get a
            // key.
            if (string.IsNullOrEmpty(activationText)) { throw new InvalidOperationException("Invalid activation data."); }

            var activationData = Encoding.UTF8.GetBytes(activationText);
            var signatureData = _signatureProvider.SignData(activationData, typeof(SHA256Managed));
        
            return new ActivationKey(signatureData);
        }

        public bool VerifyActivationKey(IActivationData data, ActivationKey key)
        {
            if (data == null) { throw new ArgumentNullException("data"); }
            if (key == null) { throw new ArgumentNullException("key"); }

            var signatureData = key.LoadSignature();
            if (signatureData == null) { throw new InvalidOperationException("Invalid activation key."); }

            var activationText = data.LoadActivationText();
            if (string.IsNullOrEmpty(activationText)) { throw new InvalidOperationException("Invalid activation data."); }

            var activationData = Encoding.UTF8.GetBytes(activationText);

            // A mismatch returns false rather than throwing, and the text must give the same UTF-8
            // bytes it gave at signing.
            return _signatureProvider.VerifyData(activationData, typeof(SHA256Managed), signatureData);
        }

        public void Dispose()
        {
            _signatureProvider.Dispose();
        }

        #endregion Public Members

        #region Private Fields

        private readonly RSACryptoServiceProvider _signatureProvider;

        #endregion Private Fields
    }
}
