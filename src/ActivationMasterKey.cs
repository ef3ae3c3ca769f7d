/*
 * Creates a new 1024-bit RSA key pair and exposes it as XML strings: PublicKey holds only the
 * public parameters, and PrivateKey holds the full pair needed to sign.
 */
namespace Renrivan.Licensing
{
    #region Using Directives

    using System;
    using System.Security.Cryptography;

    #endregion Using Directives

    public sealed class ActivationMasterKey : IDisposable
    {
        #region Public Members

        public string PublicKey
        {
            get
            {
                return _signatureProvider.ToXmlString(false);
            }
        }

        public string PrivateKey
        {
            get
            {
                return _signatureProvider.ToXmlString(true);
            }
        }

        public ActivationMasterKey()
        {
            // Each instance makes its own random pair, so two instances never share keys.
            _signatureProvider = new RSACryptoServiceProvider(1024);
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
